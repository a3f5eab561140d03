using System;
using System.CodeDom.Compiler;
using System.Reflection;
using PelraRio.Common.ViewModels.Profile.Friends;
using PelraRio.Forms.Controls;
using PelraRio.Forms.Controls.Shared;
using PelraRio.Forms.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelraRio.Forms.Views.Friends
{
    public partial class FriendsPage : ContentPageBase<FriendsViewModel>
    {
        [GeneratedCode("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private void InitializeComponent()
        {
            if (Xamarin.Forms.Internals.ResourceLoader.IsEnabled) if (Xamarin.Forms.Internals.ResourceLoader.CanProvideContentFor(new Xamarin.Forms.Internals.ResourceLoader.ResourceLoadingQuery() { AssemblyName = typeof(FriendsPage).GetTypeInfo().Assembly.GetName(), ResourcePath = "Views/Friends/FriendsPage.xaml", Instance = this })) { __InitComponentRuntime(); return; }
if (Xamarin.Forms.Xaml.Internals.XamlLoader.XamlFileProvider != null && Xamarin.Forms.Xaml.Internals.XamlLoader.XamlFileProvider(this.GetType()) != null) { __InitComponentRuntime(); return; }

            var resources = new ResourceDictionary();
            Resources = resources;
            resources.SetAndLoadSource(new Uri("../../Styles/DefaultTheme.xaml;assembly=PelraRio.Forms", UriKind.RelativeOrAbsolute), "Styles/DefaultTheme.xaml", typeof(FriendsPage).GetTypeInfo().Assembly, null);

            this.SetBinding(Page.TitleProperty, "Title");
            this.SetBinding(VisualElement.BackgroundColorProperty, "ColorPalette.SecondaryBackgroundColor");

            var rootLayout = new StackLayout();
            rootLayout.SetBinding(VisualElement.BackgroundColorProperty, "ColorPalette.SecondaryBackgroundColor");

            // Header
            var headerLayout = new StackLayout
            {
                IsVisible = Device.RuntimePlatform == Device.Android,
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center,
                MinimumHeightRequest = 50d
            };
            headerLayout.SetBinding(VisualElement.BackgroundColorProperty, "ColorPalette.BackgroundColor");

            var headerGrid = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(6, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) }
                }
            };

            var backButton = new Button
            {
                Text = "\uF053",
                FontFamily = "FA-FS",
                FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Button)),
                TextColor = Color.Black,
                HorizontalOptions = LayoutOptions.Start
            };
            backButton.SetBinding(VisualElement.BackgroundColorProperty, "ColorPalette.BackgroundColor");
            backButton.SetBinding(Button.CommandProperty, "CloseCommand");
            Grid.SetColumn(backButton, 0);
            headerGrid.Children.Add(backButton);

            var titleLabel = new Label
            {
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.Black,
                HorizontalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            titleLabel.SetBinding(Label.TextProperty, "Title");
            Grid.SetColumn(titleLabel, 1);
            headerGrid.Children.Add(titleLabel);

            headerLayout.Children.Add(headerGrid);
            rootLayout.Children.Add(headerLayout);

            // Loading
            var loadingLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            loadingLayout.SetBinding(VisualElement.IsVisibleProperty, "Loading");

            var busyIndicator = new BusyIndicatorView();
            busyIndicator.SetBinding(VisualElement.IsVisibleProperty, "Loading");
            busyIndicator.SetBinding(BusyIndicatorView.ActivityIndicatorVisibleProperty, "Loading");
            busyIndicator.SetValue(BusyIndicatorView.BusyMessageProperty, "Loading...");
            loadingLayout.Children.Add(busyIndicator);
            rootLayout.Children.Add(loadingLayout);

            // Empty state
            var emptyStateLayout = new StackLayout();
            emptyStateLayout.SetBinding(VisualElement.IsVisibleProperty, "DisplayEmptyState");

            var emptyState = new EmptyStateForTab();
            emptyState.SetBinding(BindableObject.BindingContextProperty, "EmptyProfileStateViewModel");
            emptyStateLayout.Children.Add(emptyState);
            rootLayout.Children.Add(emptyStateLayout);

            // Friends
            var friendsLayout = new StackLayout();
            friendsLayout.SetBinding(VisualElement.BackgroundColorProperty, "ColorPalette.SecondaryBackgroundColor");
            friendsLayout.SetBinding(VisualElement.IsVisibleProperty, "ShowFriends");

            var searchGrid = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(7.5, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(2.5, GridUnitType.Star) }
                },
                Margin = Device.RuntimePlatform == Device.iOS ? new Thickness(0, 5, 0, 0) : new Thickness(0)
            };
            searchGrid.SetBinding(VisualElement.IsVisibleProperty, "IsSearchFilterOptionVisible");

            var searchBar = new SearchBar
            {
                Placeholder = "Search Friends",
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(SearchBar)),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center
            };
            searchBar.SetBinding(SearchBar.TextProperty, "SearchText");
            searchBar.SetBinding(VisualElement.BackgroundColorProperty, "ColorPalette.SecondaryBackgroundColor");
            Grid.SetColumn(searchBar, 0);
            searchGrid.Children.Add(searchBar);

            var sortLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.End,
                Margin = new Thickness(0, 0, 15, 0)
            };
            Grid.SetColumn(sortLayout, 1);

            var sortPicker = new Picker
            {
                Title = "Sort",
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Picker)),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                VerticalTextAlignment = TextAlignment.Center
            };
            sortPicker.SetBinding(Picker.ItemsSourceProperty, "FriendsSortOptions");
            sortPicker.SetBinding(Picker.SelectedItemProperty, "CurrentSort");
            sortPicker.SetBinding(Picker.TitleColorProperty, "ColorPalette.PrimaryTextPalette.Color");
            sortPicker.SetBinding(Picker.TextColorProperty, "ColorPalette.PrimaryTextPalette.Color");
            sortLayout.Children.Add(sortPicker);

            var sortIconLabel = new Label
            {
                FontFamily = "FA-FS",
                FontSize = 12d,
                VerticalTextAlignment = TextAlignment.Center
            };
            sortIconLabel.SetBinding(Label.TextProperty, new Binding(".", source: "\uF078"));
            sortIconLabel.SetBinding(Label.TextColorProperty, "ColorPalette.PrimaryTextPalette.Color");
            sortLayout.Children.Add(sortIconLabel);

            searchGrid.Children.Add(sortLayout);
            friendsLayout.Children.Add(searchGrid);

            var friendsCollection = new CollectionView
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                Footer = "",
                ItemsLayout = new LinearItemsLayout(ItemsLayoutOrientation.Vertical) { ItemSpacing = 3d },
                ItemTemplate = new DataTemplate(new FriendRowTemplate().LoadDataTemplate)
            };
            friendsCollection.SetBinding(ItemsView.ItemsSourceProperty, "SortedFriends");
            friendsCollection.SetBinding(VisualElement.HeightRequestProperty, new Binding("Height", source: this));
            friendsLayout.Children.Add(friendsCollection);

            rootLayout.Children.Add(friendsLayout);

            // Bottom actions
            var bottomLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.EndAndExpand,
                Padding = new Thickness(20)
            };
            bottomLayout.SetBinding(VisualElement.BackgroundColorProperty, "ColorPalette.BackgroundColor");
            bottomLayout.SetBinding(VisualElement.IsVisibleProperty, "ShowBottomActions");

            var inviteButton = new Button
            {
                VerticalOptions = LayoutOptions.End
            };
            inviteButton.SetBinding(Button.TextProperty, new Binding("ShareIcon", stringFormat: "{0} Invite Friends to Zaldevan"));
            inviteButton.SetDynamicResource(VisualElement.StyleProperty, "SecondaryButton");
            inviteButton.FontFamily = "FA-PS";
            inviteButton.HorizontalOptions = LayoutOptions.FillAndExpand;
            inviteButton.SetBinding(Button.CommandProperty, "InviteFriendCommand");
            bottomLayout.Children.Add(inviteButton);

            var doneButton = new Button
            {
                VerticalOptions = LayoutOptions.End,
                Margin = new Thickness(0, 5, 0, 0),
                Text = "Done"
            };
            doneButton.SetDynamicResource(VisualElement.StyleProperty, "PrimaryButton");
            doneButton.HorizontalOptions = LayoutOptions.FillAndExpand;
            doneButton.SetBinding(Button.CommandProperty, "DoneCommand");
            bottomLayout.Children.Add(doneButton);

            rootLayout.Children.Add(bottomLayout);

            Content = rootLayout;
        }

        /// <summary>
        /// Used only when a XAML file for this page is supplied at run time.
        /// </summary>
        private void __InitComponentRuntime() => this.LoadFromXaml(typeof(FriendsPage));
    }
}
