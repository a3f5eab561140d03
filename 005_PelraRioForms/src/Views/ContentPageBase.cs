using PelraRio.Common.ViewModels;

namespace PelraRio.Forms.Views
{
    /// <summary>
    /// Page for one view model type; the view model is the page's binding context.
    /// </summary>
    public class ContentPageBase<TViewModel> : EmbeddedContentPage where TViewModel : ViewModelBase
    {
        public new TViewModel ViewModel
        {
            get => BindingContext as TViewModel;
            set => BindingContext = value;
        }
    }
}
