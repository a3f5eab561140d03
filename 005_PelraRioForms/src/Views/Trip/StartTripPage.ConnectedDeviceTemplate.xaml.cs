/*
 * Builds, in code, the view for one item in a connected-device list, with every binding resolved
 * against that item's binding context. A 100-unit-high grid holds a rounded card with the device
 * image and name, plus a round badge that shows a count. Triggers on IsSelected turn the card
 * border and the name text to the selected blue. Tapping the card runs the item's command, passing
 * the item itself.
 */
using PelraRio.Common.ViewModels.FishMode.StartTrip;
using Xamarin.Forms;
using Xamarin.Forms.PancakeView;
using Xamarin.Forms.Xaml;

namespace PelraRio.Forms.Views.Trip
{
    public partial class StartTripPage : ContentPageBase<PelraRio.Common.ViewModels.FishMode.StartTrip.StartTripViewModel>
    {
        /// <summary>
        /// Shared by the card-border trigger and the name-label trigger so both show the same blue.
        /// </summary>
        private static readonly Color SelectedColor = Color.FromHex("#0E61F9");

        /// <summary>
        /// A new DataTemplate is built on each access, and the list calls the factory once per
        /// item, so every item gets its own view tree.
        /// </summary>
        internal static DataTemplate ConnectedDeviceTemplate => new DataTemplate(CreateConnectedDeviceItem);

        private static object CreateConnectedDeviceItem()
        {
            // Only the card's right margin and the badge label's height differ between iOS and
            // other platforms.
            var isIos = Device.RuntimePlatform == Device.iOS;

            var grid = new Grid
            {
                HeightRequest = 100
            };

            // The grid declares no rows or columns, so the card and the badge share one cell; the
            // card sits at the bottom-left of it at 100 by 100.
            var card = new PancakeView
            {
                CornerRadius = 15,
                Margin = isIos ? new Thickness(5, 0, 10, 1) : new Thickness(5, 0, 11, 1),
                HeightRequest = 100,
                VerticalOptions = LayoutOptions.End,
                HorizontalOptions = LayoutOptions.Start,
                WidthRequest = 100,
                Border = new Border { Color = Color.FromHex("#F0F0F0"), Thickness = 2 },
                Opacity = 6
            };

            // While this trigger applies, the light grey border is replaced by a blue one of the
            // same thickness; when it stops applying, the grey border set above returns.
            var selectedTrigger = new DataTrigger(typeof(PancakeView))
            {
                Binding = new Binding("IsSelected"),
                Value = "True"
            };
            selectedTrigger.Setters.Add(new Setter
            {
                Property = PancakeView.BorderProperty,
                Value = new Border { Color = SelectedColor, Thickness = 2 }
            });
            card.Triggers.Add(selectedTrigger);

            var tap = new TapGestureRecognizer();
            tap.SetBinding(TapGestureRecognizer.CommandProperty, nameof(ConnectedDeviceItemViewModel.ConnectedDevicesCommand));
            // Binding the parameter to "." hands the command the item itself, so one command can
            // tell which device was tapped.
            tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
            card.GestureRecognizers.Add(tap);

            var content = new StackLayout();

            var image = new Image
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(0, 4, 0, 0)
            };
            image.SetBinding(Image.SourceProperty, nameof(ConnectedDeviceItemViewModel.ImageName));
            // The image height comes from the item, so different device images can be sized
            // differently inside the same card.
            image.SetBinding(VisualElement.HeightRequestProperty, nameof(ConnectedDeviceItemViewModel.ImageHeight));
            content.Children.Add(image);

            var nameLabel = new Label
            {
                FontSize = 14,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                Margin = new Thickness(0, 0, 0, 10)
            };
            nameLabel.SetBinding(Label.TextProperty, nameof(ConnectedDeviceItemViewModel.DisplayName));

            var nameSelectedTrigger = new DataTrigger(typeof(Label))
            {
                Binding = new Binding("IsSelected"),
                Value = "True"
            };
            nameSelectedTrigger.Setters.Add(new Setter
            {
                Property = Label.TextColorProperty,
                Value = SelectedColor
            });
            nameLabel.Triggers.Add(nameSelectedTrigger);
            content.Children.Add(nameLabel);

            card.Content = content;
            grid.Children.Add(card);

            // The corner radius of 12.5 is half of the 25-unit width and height, which makes the
            // badge a circle.
            var badge = new PancakeView
            {
                Padding = new Thickness(0),
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Start,
                CornerRadius = 12.5,
                IsClippedToBounds = true,
                HeightRequest = 25,
                WidthRequest = 25,
                BackgroundColor = Color.FromHex("#1662F9")
            };
            // The badge shows only while the item is selected.
            badge.SetBinding(VisualElement.IsVisibleProperty, nameof(ConnectedDeviceItemViewModel.IsSelected));

            var badgeLabel = new Label
            {
                WidthRequest = 13,
                HeightRequest = isIos ? 13 : 20,
                FontSize = 14,
                TextColor = Color.White,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            badgeLabel.SetBinding(Label.TextProperty, nameof(ConnectedDeviceItemViewModel.BadgeCount));

            badge.Content = badgeLabel;
            // The badge is added after the card, so it is drawn on top where the two overlap.
            grid.Children.Add(badge);

            return grid;
        }
    }
}
