// Stand-in for MvvmCross (Android fragments): MvxFragment, MvxDialogFragment and their generic forms — fragments with a
// view model and a binding context. Android is not here to drive their lifecycle: the presenter creates them and hands
// them their view model; a dialog that dismisses itself leaves the presenter's stack.
using System;
using Android.OS;
using Android.Runtime;
using Android.Views;
using AndroidX.Fragment.App;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters;
using MvvmCross.ViewModels;

namespace MvvmCross.Platforms.Android.Views.Fragments
{
    public class MvxFragment : Fragment, IMvxAndroidView, IMvxLayoutInflaterHolder
    {
        public MvxFragment()
        {
            BindingContext = new MvxAndroidBindingContext(null, this);
        }

        protected MvxFragment(IntPtr javaReference, JniHandleOwnership transfer)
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

        /// <summary>
        /// Setting the view model here only sets the DataContext. MvvmCross's setter also calls
        /// OnViewModelSet, which this stub calls only from OnCreate when a view model is already
        /// present.
        /// </summary>
        public virtual IMvxViewModel ViewModel
        {
            get => DataContext as IMvxViewModel;
            set => DataContext = value;
        }

        LayoutInflater IMvxLayoutInflaterHolder.LayoutInflater => LayoutInflater.From(Activity);

        public View BindingInflate(int resourceId, ViewGroup viewGroup) => BindingContext.BindingInflate(resourceId, viewGroup);

        public View BindingInflate(int resourceId, ViewGroup viewGroup, bool attachToRoot) => BindingContext.BindingInflate(resourceId, viewGroup, attachToRoot);

        /// <summary>When its lifecycle runs, a fragment that has its view model tells itself so.</summary>
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (ViewModel != null)
                OnViewModelSet();
        }

        public virtual void OnViewModelSet()
        {
        }
    }

    public class MvxFragment<TViewModel> : MvxFragment where TViewModel : class, IMvxViewModel
    {
        public MvxFragment()
        {
        }

        protected MvxFragment(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        public new TViewModel ViewModel
        {
            get => (TViewModel)base.ViewModel;
            set => base.ViewModel = value;
        }
    }

    public class MvxDialogFragment : DialogFragment, IMvxAndroidView, IMvxLayoutInflaterHolder
    {
        public MvxDialogFragment()
        {
            BindingContext = new MvxAndroidBindingContext(null, this);
        }

        protected MvxDialogFragment(IntPtr javaReference, JniHandleOwnership transfer)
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

        public override void Dismiss()
        {
            base.Dismiss();
            MvxAndroidViewPresenter.Current?.OnFragmentGone(this);
        }
    }

    public class MvxDialogFragment<TViewModel> : MvxDialogFragment where TViewModel : class, IMvxViewModel
    {
        public MvxDialogFragment()
        {
        }

        protected MvxDialogFragment(IntPtr javaReference, JniHandleOwnership transfer)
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
