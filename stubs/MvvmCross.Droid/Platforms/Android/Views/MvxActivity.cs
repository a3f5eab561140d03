// Stand-in for MvvmCross (Android views): MvxActivity and MvxActivity<TViewModel>, an AppCompat activity with a view
// model and a binding context. Android is not here to drive its lifecycle: the presenter creates it and hands it its
// view model. Finishing it, and the back button, reach the presenter, which keeps the stack of shown views.
using System;
using Android.Runtime;
using Android.Views;
using AndroidX.AppCompat.App;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters;
using MvvmCross.ViewModels;

namespace MvvmCross.Platforms.Android.Views
{
    public class MvxActivity : AppCompatActivity, IMvxAndroidView, IMvxLayoutInflaterHolder
    {
        public MvxActivity()
        {
            BindingContext = new MvxAndroidBindingContext(this, this);
        }

        protected MvxActivity(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
            BindingContext = new MvxAndroidBindingContext(this, this);
        }

        public IMvxBindingContext BindingContext { get; set; }

        public object DataContext
        {
            get => BindingContext.DataContext;
            set => BindingContext.DataContext = value;
        }

        public IMvxViewModel ViewModel
        {
            get => DataContext as IMvxViewModel;
            set => DataContext = value;
        }

        LayoutInflater IMvxLayoutInflaterHolder.LayoutInflater => LayoutInflater.From(this);

        /// <summary>The presenter drops this activity and what it hosts from its stack.</summary>
        public override void Finish()
        {
            base.Finish();
            MvxAndroidViewPresenter.Current?.OnActivityFinished(this);
        }

        /// <summary>As Android does: a dialog or back-stacked fragment of this activity closes first, else the activity finishes.</summary>
        public override void OnBackPressed()
        {
            if (MvxAndroidViewPresenter.Current?.PopBackStack(this) == true)
                return;
            base.OnBackPressed();
        }
    }

    public class MvxActivity<TViewModel> : MvxActivity where TViewModel : class, IMvxViewModel
    {
        public MvxActivity()
        {
        }

        protected MvxActivity(IntPtr javaReference, JniHandleOwnership transfer)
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
