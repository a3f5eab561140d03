/*
 * Sizes a profile image from one input, ImageSize. Each time the binding context changes, it
 * derives the pro button, section, label, font, border and live-section sizes as bindable
 * properties. The live section's bottom margin depends on the bound ProfileImageViewModel's
 * HasProAndIsLive flag. That margin is recalculated after the sizes are set and again whenever a
 * UserProfilePage sends "ChangeBorderMargin".
 */
using System;
using PelraRio.Common.ViewModels.Profile;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PelraRio.Forms.Views.Profile;

namespace PelraRio.Forms.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProfileImage : ContentView
    {
        public double ImageSize
        {
            get => (double)GetValue(ImageSizeProperty);
            set => SetValue(ImageSizeProperty, value);
        }

        public double ProFontSize
        {
            get => (double)GetValue(ProFontSizeProperty);
            set => SetValue(ProFontSizeProperty, value);
        }

        public double BorderSize
        {
            get => (double)GetValue(BorderSizeProperty);
            set => SetValue(BorderSizeProperty, value);
        }

        public double LiveSectionSize
        {
            get => (double)GetValue(LiveSectionSizeProperty);
            set => SetValue(LiveSectionSizeProperty, value);
        }

        public double LiveLabelFontSize
        {
            get => (double)GetValue(LiveLabelFontSizeProperty);
            set => SetValue(LiveLabelFontSizeProperty, value);
        }

        public Thickness LiveSectionMargin
        {
            get => (Thickness)GetValue(LiveSectionMarginProperty);
            set => SetValue(LiveSectionMarginProperty, value);
        }

        public double ProButtonSize
        {
            get => (double)GetValue(ProButtonSizeProperty);
            set => SetValue(ProButtonSizeProperty, value);
        }

        public double ProSectionSize
        {
            get => (double)GetValue(ProSectionSizeProperty);
            set => SetValue(ProSectionSizeProperty, value);
        }

        public double ProLabelWidthSize
        {
            get => (double)GetValue(ProLabelWidthSizeProperty);
            set => SetValue(ProLabelWidthSizeProperty, value);
        }

        public double ImageCornerRadius
        {
            get => (double)GetValue(ImageCornerRadiusProperty);
            set => SetValue(ImageCornerRadiusProperty, value);
        }

        public ProfileImage()
        {
            InitializeComponent();

            // This recalculates only the margin from the current BorderSize, leaving the derived
            // sizes untouched.
            MessagingCenter.Subscribe<UserProfilePage>(this, "ChangeBorderMargin", sender =>
            {
                SetLiveSectionMargin();
            });
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            // For example, ImageSize 110 gives a ProButtonSize of 55, a ProSectionSize of about
            // 22.92, a ProLabelWidthSize of about 11.46 and a ProFontSize of about 12.83 (70% of a
            // third of the button).
            ProButtonSize = ImageSize / 2;
            ProSectionSize = ProButtonSize / 2.4;
            ProLabelWidthSize = ProSectionSize / 2;
            ProFontSize = ProButtonSize / 3 / 100 * 70;
            // The result is rounded to a whole number, and Math.Round rounds halves to even:
            // ImageSize 110 gives 5, while ImageSize 11 gives 0.5, which rounds to 0.
            BorderSize = Math.Round(ImageSize / 22);

            // With a BorderSize of 5, the live section is 30 and its font is 14 (70% of 20).
            LiveSectionSize = BorderSize * 6;
            LiveLabelFontSize = (BorderSize * 4) / 100 * 70;

            // This must come last, because the margin reads the BorderSize computed above.
            SetLiveSectionMargin();
        }

        private void SetLiveSectionMargin()
        {
            // If the context is null or another type, the previous margin stays.
            if (BindingContext is ProfileImageViewModel model)
            {
                if (model.HasProAndIsLive)
                {
                    // Pro plus live doubles the offset: a BorderSize of 5 gives 9.5 here instead
                    // of 4.5.
                    LiveSectionMargin = new Thickness(0, 0, 0, (BorderSize * 2) - 0.5);
                }
                else
                {
                    LiveSectionMargin = new Thickness(0, 0, 0, BorderSize - 0.5);
                }
            }
        }
    }
}
