// Stand-in for MvvmCross.DroidX.Material: MvxBottomSheetDialogFragment and its generic form, a Material bottom sheet
// with a view model and a binding context. Android is not here to drive its lifecycle: the presenter creates it and
// hands it its view model; when it dismisses itself it leaves the presenter's stack.
using System;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Google.Android.Material.BottomSheet;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters;
using MvvmCross.Platforms.Android.Views;
using MvvmCross.ViewModels;

namespace MvvmCross.DroidX.Material
{
    public class MvxBottomSheetDialogFragment : BottomSheetDialogFragment, IMvxAndroidView, IMvxLayoutInflaterHolder
    {
        public MvxBottomSheetDialogFragment()
        {
            BindingContext = new MvxAndroidBindingContext(null, this);
        }

        protected MvxBottomSheetDialogFragment(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
            BindingContext = new MvxAndroidBindingContext(null, this);
        }

        /// <summary>An Android binding context, as the head passes it on to its adapters.</summary>
        public IMvxAndroidBindingContext BindingContext { get; set; }

        IMvxBindingContext IMvxBindingContextOwner.BindingContext
        {
            get => BindingContext;
            set => BindingContext = (IMvxAndroidBindingContext)value;
        }

        public object DataContext
        {
            get => BindingContext.DataContext;
            set => BindingContext.DataContext = value;
        }

        public virtual IMvxViewModel ViewModel
        {
            get => DataContext as IMvxViewModel;
            set => DataContext = value;
        }

        LayoutInflater IMvxLayoutInflaterHolder.LayoutInflater => LayoutInflater.From(Activity);

        public View BindingInflate(int resourceId, ViewGroup viewGroup) => BindingContext.BindingInflate(resourceId, viewGroup);

        public View BindingInflate(int resourceId, ViewGroup viewGroup, bool attachToRoot) => BindingContext.BindingInflate(resourceId, viewGroup, attachToRoot);

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (ViewModel != null)
                OnViewModelSet();
        }

        public virtual void OnViewModelSet()
        {
        }

        public override void Dismiss()
        {
            base.Dismiss();
            MvxAndroidViewPresenter.Current?.OnFragmentGone(this);
        }
    }

    public class MvxBottomSheetDialogFragment<TViewModel> : MvxBottomSheetDialogFragment where TViewModel : class, IMvxViewModel
    {
        public MvxBottomSheetDialogFragment()
        {
        }

        protected MvxBottomSheetDialogFragment(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        public new TViewModel ViewModel
        {
            get => (TViewModel)base.ViewModel;
            set => base.ViewModel = value;
        }
    }
}
