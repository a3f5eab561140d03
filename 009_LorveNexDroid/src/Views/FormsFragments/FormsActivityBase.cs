using Android.OS;
using PelraRio.Common.ViewModels;
using PelraRio.Forms.Views;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace LorveNex.Droid.Views.FormsFragments
{
    /// <summary>
    /// An activity showing one Forms page, as FormsFragmentBase does inside a fragment: the page
    /// is built with the activity's view model and hosted in the form_fragment slot.
    /// </summary>
    public abstract class FormsActivityBase<TPage, TViewModel> : ActivityBase<TViewModel> where TPage : EmbeddedContentPage, IAnglrContentPage, new()
                                                                                   where TViewModel : ViewModelBase
    {
        TPage _page;
        protected TPage Page
        {
            get => _page ?? (_page = CreatePage());
            set => _page = value;
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            // Forms must be ready before the page is created.
            FormsFragmentBase<TPage, TViewModel>.SetupForms(savedInstanceState);
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.fragment_formsfragmentcontainer);
            SupportFragmentManager.BeginTransaction()
                                  .Replace(Resource.Id.form_fragment, Page.CreateSupportFragment(this))
                                  .Commit();
        }

        protected virtual TPage CreatePage()
        {
            var newPage = new TPage
            {
                ViewModel = ViewModel,
            };

            newPage.ExecutePrompt += HandlePromptRequested;
            newPage.Parent = Xamarin.Forms.Application.Current;
            return newPage;
        }
    }
}
