using System.ComponentModel;
using PelraRio.Common.ViewModels.Photos;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelraRio.Forms.Views.Photos
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EditablePhotoPage : ContentPageBase<EditablePhotoViewModel>
    {
        /// <summary>
        /// A photo shown full screen, with the buttons that close it and, where the photo may be
        /// changed or deleted, open its options.
        /// </summary>
        public EditablePhotoPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The photo comes from the view model's ImageStream, and comes again when an edit
        /// replaces it.
        /// </summary>
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            if (ViewModel == null)
                return;

            PhotoImage.Source = ImageSource.FromStream(ViewModel.ImageStream);
            ViewModel.PropertyChanged += ViewModelPropertyChanged;
        }

        void ViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(EditablePhotoViewModel.ImageStream))
                PhotoImage.Source = ImageSource.FromStream(ViewModel.ImageStream);
        }
    }
}
