using PelraRio.Common.ViewModels.Photos;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelraRio.Forms.Views.Photos
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReadonlyPhotoPage : ContentPageBase<ReadonlyPhotoViewModel>
    {
        /// <summary>
        /// A photo shown full screen, with the button that closes it.
        /// </summary>
        public ReadonlyPhotoPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The photo comes from the view model's ImageStream.
        /// </summary>
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            if (ViewModel != null)
                PhotoImage.Source = ImageSource.FromStream(ViewModel.ImageStream);
        }
    }
}
