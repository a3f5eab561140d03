/*
 * Hosts a Xamarin.Forms page inside an MvvmCross Android fragment. OnCreate first makes sure Forms
 * and its helper libraries are set up once per process, then builds the page bound to this
 * fragment's view model and places the page's support fragment into the form_fragment slot through
 * the child fragment manager. OnCreateView inflates the container layout that holds that slot.
 * Subclasses can override CreatePage or FragmentLayoutId to change the page or the layout.
 */
using System;
using Android.OS;
using Android.Views;
using PelraRio.Common.ViewModels;
using PelraRio.Forms;
using PelraRio.Forms.Views;
using LorveNex.Droid.Views.Fragments;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using Xamarin.Auth.Presenters.XamarinAndroid;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;


namespace LorveNex.Droid.Views.FormsFragments
{
    /// <summary>
    /// Forms fragment.
    /// </summary>
    public abstract class FormsFragmentBase<TPage, TViewModel> : FragmentBase<TViewModel> where TPage : PelraRio.Forms.Views.EmbeddedContentPage, IAnglrContentPage, new()
                                                                             where TViewModel : ViewModelBase                                                                          
    {
        /// <summary>
        /// Cached page. It stays null until Page is first read.
        /// </summary>
        TPage _page;
        protected TPage Page
        {
            // The page is built on first read and reused after that. Its first read happens in
            // OnCreate after base.OnCreate, so CreatePage can read ViewModel.
            get => _page ?? (_page = CreatePage());
            set => _page = value;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            // Runs before the page is created, because CreatePage parents the page to
            // Application.Current, which SetupForms assigns.
            SetupForms(savedInstanceState);
            base.OnCreate(savedInstanceState);

            var fragment = Page.CreateSupportFragment(Activity);
            // The embedded page is not put on the back stack, so it leaves together with this
            // fragment.
            ChildFragmentManager.BeginTransaction()
                           .Replace(Resource.Id.form_fragment, fragment)
                           .DisallowAddToBackStack()
                           .Commit();
        }

        public override Android.Views.View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            return this.BindingInflate(FragmentLayoutId(), container, false);
        }

        protected virtual TPage CreatePage()
        {
            var newPage = new TPage
            {
                ViewModel = ViewModel,
            };

            // Prompt requests raised by the page are routed to HandlePromptRequested.
            newPage.ExecutePrompt += HandlePromptRequested;

            // Parenting the page to the application lets it look up the application-level
            // Resources assigned in SetupForms.
            newPage.Parent = Application.Current;
            return newPage;
        }

        protected virtual int FragmentLayoutId()
        {
            return Resource.Layout.fragment_formsfragmentcontainer;
        }

        /// <summary>
        /// Static and guarded by Forms.IsInitialized. Every fragment calls it, but the setup runs
        /// only on the first call.
        /// </summary>
        internal static void SetupForms(Bundle bundle)
        {
            // Temporarily Forms is not initialized.  Having Forms in a non-primary Activity
            // results in some crashes (resource not found).  https://stackoverflow.com/questions/55087298
            if (!Xamarin.Forms.Forms.IsInitialized)
            {
                Xamarin.Forms.Forms.Init(Xamarin.Essentials.Platform.AppContext, bundle);

                var app = new PelraRio.Forms.App();
                Application.Current = app;
                Application.Current.Resources = app.Resources;
                AuthenticationConfiguration.Init(Xamarin.Essentials.Platform.AppContext, bundle);
                Xamarin.Auth.CustomTabsConfiguration.CustomTabsClosingMessage = null;
                Sharpnado.Tabs.Initializer.Initialize(false, false);

                //Initialize Shades
                Sharpnado.Shades.Initializer.Initialize(loggerEnable: false);
            }
        }
    }
}
