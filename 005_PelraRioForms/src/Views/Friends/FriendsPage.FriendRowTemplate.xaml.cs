/*
 * Builds, in code, the view tree for one row of the friends list and returns it as a new
 * StackLayout on every call. Each binding path is resolved against the row's binding context, so
 * that object must expose the color palette, handle, secondary text, profile image model,
 * selection flags and two commands. A horizontal layout holds a two-row grid with the avatar and
 * text on the left and a selection circle on the right. Tapping the avatar is wired to
 * ViewProfileCommand, while the row-level gesture is wired to SelectedCommand.
 */
using PelraRio.Common.ViewModels.Profile.Friends;
using PelraRio.Forms.Controls;
using Xamarin.Forms;
using PancakeBorder = Xamarin.Forms.PancakeView.Border;
using PancakeView = Xamarin.Forms.PancakeView.PancakeView;

namespace PelraRio.Forms.Views.Friends
{
    public partial class FriendsPage : ContentPageBase<FriendsViewModel>
    {
        private sealed partial class FriendRowTemplate
        {
            /// <summary>
            /// Each call constructs fresh controls, so no views are shared between rows, and the
            /// caller receives the new root as a plain object.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var root = new StackLayout();

                var itemLayout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal
                };
                // The row, the grid and the selection area each bind the same background path, so
                // a palette change recolors all three together.
                itemLayout.SetBinding(VisualElement.BackgroundColorProperty, "ColorPalette.BackgroundColor");
                // This recognizer is attached to the whole horizontal row, so taps on any part of
                // it, not only on the checkbox, are routed to SelectedCommand.
                var selectGesture = new TapGestureRecognizer();
                selectGesture.SetBinding(TapGestureRecognizer.CommandProperty, "SelectedCommand");
                itemLayout.GestureRecognizers.Add(selectGesture);

                // Two 30-unit rows give a 60-unit-tall content area. The 3:8 star ratio gives the
                // avatar column 3/11 of the grid's width, for example 33 of 121 units.
                var grid = new Grid
                {
                    RowDefinitions = new RowDefinitionCollection
                    {
                        new RowDefinition { Height = new GridLength(30) },
                        new RowDefinition { Height = new GridLength(30) }
                    },
                    ColumnDefinitions = new ColumnDefinitionCollection
                    {
                        new ColumnDefinition { Width = new GridLength(3, GridUnitType.Star) },
                        new ColumnDefinition { Width = new GridLength(8, GridUnitType.Star) }
                    }
                };
                grid.SetBinding(VisualElement.BackgroundColorProperty, "ColorPalette.BackgroundColor");

                var profileImage = new ProfileImage();
                // Rebinding BindingContext gives the image control its own sub-model, so bindings
                // inside it resolve against ProfileImageViewModel instead of the row item.
                profileImage.SetBinding(BindableObject.BindingContextProperty, "ProfileImageViewModel");
                Grid.SetColumn(profileImage, 0);
                Grid.SetRowSpan(profileImage, 2);
                profileImage.SetValue(ProfileImage.ImageSizeProperty, 50d);
                // A corner radius of half the 50-unit image size rounds the image into a circle.
                profileImage.SetValue(ProfileImage.ImageCornerRadiusProperty, 25d);
                profileImage.HorizontalOptions = LayoutOptions.Start;
                profileImage.Margin = new Thickness(10, 5, 0, 5);
                // This recognizer sits on the avatar itself, so the avatar gets a separate command
                // from the row-level select gesture.
                var viewProfileGesture = new TapGestureRecognizer();
                viewProfileGesture.SetBinding(TapGestureRecognizer.CommandProperty, "ViewProfileCommand");
                profileImage.GestureRecognizers.Add(viewProfileGesture);
                grid.Children.Add(profileImage);

                // The handle sits at the bottom of row 0 and the secondary label at the top of row
                // 1, so the two lines of text hug the boundary between the rows.
                var handleLabel = new Label
                {
                    FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                    FontAttributes = FontAttributes.Bold,
                    Margin = new Thickness(5, 0, 0, 0),
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.End
                };
                handleLabel.SetBinding(Label.TextProperty, "Handle");
                Grid.SetColumn(handleLabel, 1);
                Grid.SetRow(handleLabel, 0);
                grid.Children.Add(handleLabel);

                var secondaryLabel = new Label
                {
                    FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
                    Margin = new Thickness(5, 0, 0, 0),
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.StartAndExpand
                };
                secondaryLabel.SetBinding(Label.TextProperty, "SecondaryLabel");
                Grid.SetColumn(secondaryLabel, 1);
                Grid.SetRow(secondaryLabel, 1);
                grid.Children.Add(secondaryLabel);

                itemLayout.Children.Add(grid);

                // EndAndExpand combined with the fixed 80-unit width pushes the selection area to
                // the right edge of the row.
                var selectionLayout = new StackLayout
                {
                    WidthRequest = 80,
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    VerticalOptions = LayoutOptions.Center
                };
                selectionLayout.SetBinding(VisualElement.BackgroundColorProperty, "ColorPalette.BackgroundColor");

                var checkBox = new PancakeView
                {
                    Padding = new Thickness(0),
                    Margin = new Thickness(0, 0, 10, 0),
                    HorizontalOptions = LayoutOptions.End,
                    VerticalOptions = LayoutOptions.End,
                    IsClippedToBounds = true,
                    BackgroundColor = Color.White,
                    Border = new PancakeBorder
                    {
                        Thickness = 2,
                        Color = Color.Gray
                    }
                };
                // Size and corner radius are assigned only on iOS and Android, and on other
                // platforms the checkbox keeps its default size and radius.
                if (Device.RuntimePlatform == Device.iOS || Device.RuntimePlatform == Device.Android)
                {
                    // 12.5 is half of the 25-unit width and height, so the box renders as a
                    // circle.
                    checkBox.CornerRadius = new CornerRadius(12.5);
                    checkBox.HeightRequest = 25;
                    checkBox.WidthRequest = 25;
                }
                // When AllowSelection is false only the checkbox is hidden, and the 80-unit
                // selection area still takes its space.
                checkBox.SetBinding(VisualElement.IsVisibleProperty, "AllowSelection");

                // While IsSelected matches the trigger value, the setter replaces the white
                // background. Once it stops matching, the trigger restores White.
                var selectedTrigger = new DataTrigger(typeof(PancakeView))
                {
                    Binding = new Binding("IsSelected"),
                    Value = "True"
                };
                selectedTrigger.Setters.Add(new Setter
                {
                    Property = VisualElement.BackgroundColorProperty,
                    Value = Color.FromHex("#1662F9")
                });
                checkBox.Triggers.Add(selectedTrigger);

                // The glyph is white, so it is lost against the white unselected background and
                // shows only on the selected fill.
                checkBox.Content = new Label
                {
                    Text = "\uF00C",
                    WidthRequest = 13,
                    HeightRequest = 15,
                    FontFamily = "FA-PS",
                    FontSize = 14,
                    TextColor = Color.White,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center
                };

                selectionLayout.Children.Add(checkBox);
                itemLayout.Children.Add(selectionLayout);
                // The row is wrapped in an outer vertical StackLayout, and that outer layout is
                // what the method returns.
                root.Children.Add(itemLayout);

                return root;
            }
        }
    }
}
