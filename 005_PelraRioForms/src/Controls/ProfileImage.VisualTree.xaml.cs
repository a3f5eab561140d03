/*
 * Builds a round profile photo with an optional subscription badge and a LIVE tag entirely in
 * code, and registers the named elements in the control's name scope. The outer grid holds the
 * badge and the photo grid, and the photo grid stacks the photo, four ring ellipses and the tag.
 * Sizes bind to properties of this control, while visibility, commands and image data bind to the
 * binding context, so both must be set for the view to show correctly. Shared helpers set up the
 * letters and rings and look up resources.
 */
using PelraRio.Common;
using PelraRio.Forms.Converters;
using System;
using System.Collections.Generic;
using Xamarin.CommunityToolkit.Converters;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Shapes;

namespace PelraRio.Forms.Controls
{
    public partial class ProfileImage : ContentView
    {
        ImageButton ZaldevanProButton;
        StackLayout ProLabel;
        Label P, R, O;
        /// <summary>
        /// Kept square: its width is bound to its own height, which follows ImageSize.
        /// </summary>
        Grid thisLayout;
        global::Xamarin.Forms.PancakeView.PancakeView liveSection;
        Label labelLiveSection;
        ProfileImage @this;

        /// <summary>
        /// Builds the view tree in code. Children added later draw on top, so the rings sit over
        /// the photo and the live tag over the rings; reordering changes what covers what.
        /// </summary>
        void InitializeComponent()
        {
            var themeDictionary = new ResourceDictionary();
            var doubleToCenterPointConverter = new DoubleToCenterPointConverter();
            var byteArrayToImageSourceConverter = new ByteArrayToImageSourceConverter();

            var outerGrid = new Grid();
            ZaldevanProButton = new ImageButton();
            ProLabel = new StackLayout();
            P = new Label();
            R = new Label();
            O = new Label();
            thisLayout = new Grid();
            var photoButton = new ImageButton();
            var whiteBorder = new Ellipse();
            var liveBorder = new Ellipse();
            var proBorder = new Ellipse();
            var proLiveBorder = new Ellipse();
            liveSection = new global::Xamarin.Forms.PancakeView.PancakeView();
            labelLiveSection = new Label();
            @this = this;

            var nameScope = NameScope.GetNameScope(this) ?? new NameScope();
            NameScope.SetNameScope(this, nameScope);
            RegisterName(nameScope, "this", this);
            RegisterName(nameScope, "ZaldevanProButton", ZaldevanProButton);
            RegisterName(nameScope, "ProLabel", ProLabel);
            RegisterName(nameScope, "P", P);
            RegisterName(nameScope, "R", R);
            RegisterName(nameScope, "O", O);
            RegisterName(nameScope, "thisLayout", thisLayout);
            RegisterName(nameScope, "liveSection", liveSection);
            RegisterName(nameScope, "labelLiveSection", labelLiveSection);

            themeDictionary.SetAndLoadSource(
                new Uri("../../Styles/DefaultTheme.xaml;assembly=PelraRio.Forms", UriKind.RelativeOrAbsolute),
                "Styles/DefaultTheme.xaml",
                typeof(ProfileImage).Assembly,
                null);
            Resources.Add(themeDictionary);
            Resources.Add("doubleToCenterPointConverter", doubleToCenterPointConverter);
            Resources.Add("ByteArrayToImageSourceConverter", byteArrayToImageSourceConverter);

            outerGrid.ColumnDefinitions = (ColumnDefinitionCollection)new ColumnDefinitionCollectionTypeConverter().ConvertFromInvariantString("9*,1.75*");
            outerGrid.ColumnSpacing = 0.0;

            // Subscription badge
            ZaldevanProButton.Source = ImageSource.FromFile("pro_pill");
            Grid.SetColumn(ZaldevanProButton, 0);
            Grid.SetColumnSpan(ZaldevanProButton, 2);
            ZaldevanProButton.Aspect = Aspect.AspectFit;
            ZaldevanProButton.HorizontalOptions = LayoutOptions.End;
            ZaldevanProButton.SetBinding(VisualElement.IsVisibleProperty, "HasPro");
            ZaldevanProButton.SetBinding(VisualElement.IsEnabledProperty, "HasPro");
            ZaldevanProButton.VerticalOptions = LayoutOptions.Center;
            ZaldevanProButton.SetBinding(VisualElement.HeightRequestProperty, new Binding("ProButtonSize", source: this));
            ZaldevanProButton.SetBinding(VisualElement.WidthRequestProperty, new Binding("ProButtonSize", source: this));
            ZaldevanProButton.CornerRadius = 3;
            ZaldevanProButton.SetBinding(ImageButton.CommandProperty, "SubscriptionUpsellCommand");
            outerGrid.Children.Add(ZaldevanProButton);

            Grid.SetColumn(ProLabel, 0);
            ProLabel.HorizontalOptions = LayoutOptions.End;
            ProLabel.Margin = new Thickness(0.0);
            ProLabel.Padding = new Thickness(0.0);
            ProLabel.SetBinding(VisualElement.IsVisibleProperty, "HasPro");
            Grid.SetColumnSpan(ProLabel, 2);
            ProLabel.SetBinding(VisualElement.WidthRequestProperty, new Binding("ProSectionSize", source: this));
            ProLabel.VerticalOptions = LayoutOptions.CenterAndExpand;
            ProLabel.Orientation = StackOrientation.Vertical;
            switch (Device.RuntimePlatform)
            {
                case Device.iOS:
                    ProLabel.Spacing = 0;
                    break;
                case Device.Android:
                    ProLabel.Spacing = -3;
                    break;
            }
            SetupProLetter(P, "P");
            ProLabel.Children.Add(P);
            SetupProLetter(R, "R");
            ProLabel.Children.Add(R);
            SetupProLetter(O, "O");
            ProLabel.Children.Add(O);
            outerGrid.Children.Add(ProLabel);

            // Photo layout
            switch (Device.RuntimePlatform)
            {
                case Device.iOS:
                    thisLayout.RowDefinitions = (RowDefinitionCollection)new RowDefinitionCollectionTypeConverter().ConvertFromInvariantString("80*,10*,10*");
                    break;
                case Device.Android:
                    thisLayout.RowDefinitions = (RowDefinitionCollection)new RowDefinitionCollectionTypeConverter().ConvertFromInvariantString("75*,15*,10*");
                    break;
            }
            thisLayout.ColumnDefinitions = (ColumnDefinitionCollection)new ColumnDefinitionCollectionTypeConverter().ConvertFromInvariantString("25*,50*,25*");
            thisLayout.VerticalOptions = LayoutOptions.Center;
            thisLayout.HorizontalOptions = LayoutOptions.Center;
            thisLayout.SetBinding(VisualElement.HeightRequestProperty, new Binding("ImageSize", source: this));
            thisLayout.SetBinding(VisualElement.WidthRequestProperty, new Binding("Height", source: thisLayout));
            var layoutTrigger = new DataTrigger(typeof(Grid))
            {
                Binding = new Binding("ImageSize", source: this),
                Value = "140"
            };
            layoutTrigger.Setters.Add(new Setter
            {
                Property = Grid.RowDefinitionsProperty,
                Value = new RowDefinitionCollectionTypeConverter().ConvertFromInvariantString("75*,15*,10*")
            });
            layoutTrigger.Setters.Add(new Setter
            {
                Property = Grid.ColumnDefinitionsProperty,
                Value = new ColumnDefinitionCollectionTypeConverter().ConvertFromInvariantString("30*,40*,30*")
            });
            thisLayout.Triggers.Add(layoutTrigger);
            var layoutTap = new TapGestureRecognizer();
            layoutTap.SetBinding(TapGestureRecognizer.CommandProperty, "ProfilePhotoSelectedCommand");
            thisLayout.GestureRecognizers.Add(layoutTap);

            // Photo
            Grid.SetRow(photoButton, 0);
            Grid.SetRowSpan(photoButton, 3);
            Grid.SetColumnSpan(photoButton, 3);
            photoButton.Aspect = Aspect.AspectFit;
            photoButton.SetBinding(ImageButton.CommandProperty, "ProfilePhotoSelectedCommand");
            photoButton.SetBinding(VisualElement.HeightRequestProperty, new Binding("Height", source: thisLayout));
            photoButton.SetBinding(VisualElement.WidthRequestProperty, new Binding("Height", source: thisLayout));
            photoButton.HorizontalOptions = LayoutOptions.Center;
            photoButton.SetBinding(ImageButton.CornerRadiusProperty, new Binding("ImageCornerRadius", source: this));
            photoButton.VerticalOptions = LayoutOptions.Center;
            var photoTap = new TapGestureRecognizer();
            photoTap.SetBinding(TapGestureRecognizer.CommandProperty, "ProfilePhotoSelectedCommand");
            photoButton.GestureRecognizers.Add(photoTap);

            var hasImageTrigger = new DataTrigger(typeof(ImageButton))
            {
                Binding = new Binding("HasImageData"),
                Value = "True"
            };
            hasImageTrigger.Setters.Add(new Setter
            {
                Property = ImageButton.SourceProperty,
                Value = new Binding("ImageData", converter: byteArrayToImageSourceConverter)
            });
            photoButton.Triggers.Add(hasImageTrigger);

            var noImageTrigger = new DataTrigger(typeof(ImageButton))
            {
                Binding = new Binding("HasImageData"),
                Value = "False"
            };
            noImageTrigger.Setters.Add(new Setter
            {
                Property = VisualElement.BackgroundColorProperty,
                Value = new Binding(Binding.SelfPath, source: ZaldevanStyle.WhiteColor)
            });
            var placeholderIcon = new FontImageSource();
            placeholderIcon.FontFamily = "FA-PS";
            switch (Device.RuntimePlatform)
            {
                case Device.Android:
                    placeholderIcon.Size = Device.GetNamedSize(NamedSize.Header, typeof(Label));
                    break;
                case Device.iOS:
                    placeholderIcon.Size = 96;
                    break;
            }
            placeholderIcon.SetBinding(FontImageSource.GlyphProperty, new Binding(Binding.SelfPath, source: "\uF2BD"));
            placeholderIcon.SetOnAppTheme(
                FontImageSource.ColorProperty,
                (Color)FindStaticResource("LightPrimaryButtonBackgroundColor"),
                (Color)FindStaticResource("DarkPrimaryButtonBackgroundColor"));
            noImageTrigger.Setters.Add(new Setter
            {
                Property = ImageButton.SourceProperty,
                Value = placeholderIcon
            });
            photoButton.Triggers.Add(noImageTrigger);
            thisLayout.Children.Add(photoButton);

            // Borders
            SetupBorder(whiteBorder, new SolidColorBrush(Color.White));
            whiteBorder.SetBinding(Shape.StrokeThicknessProperty, new Binding("BorderSize", source: this));
            SetupBorderSize(whiteBorder);
            thisLayout.Children.Add(whiteBorder);

            liveBorder.SetBinding(VisualElement.IsVisibleProperty, "IsLive");
            SetupBorder(liveBorder, new SolidColorBrush(Color.FromHex("#33CF52")));
            liveBorder.SetBinding(Shape.StrokeThicknessProperty, new Binding("BorderSize", source: this));
            SetupBorderSize(liveBorder);
            thisLayout.Children.Add(liveBorder);

            proBorder.SetBinding(VisualElement.IsVisibleProperty, "HasPro");
            SetupBorder(proBorder, new SolidColorBrush(Color.FromHex("#1662f9")));
            proBorder.SetBinding(Shape.StrokeThicknessProperty, new Binding("BorderSize", source: this));
            SetupBorderSize(proBorder);
            thisLayout.Children.Add(proBorder);

            proLiveBorder.SetBinding(VisualElement.IsVisibleProperty, "HasProAndIsLive");
            SetupBorder(proLiveBorder, new SolidColorBrush(Color.FromHex("#33CF52")));
            proLiveBorder.SetBinding(View.MarginProperty, new Binding("BorderSize", source: this));
            proLiveBorder.SetBinding(Shape.StrokeThicknessProperty, new Binding("BorderSize", source: this));
            SetupBorderSize(proLiveBorder);
            thisLayout.Children.Add(proLiveBorder);

            // Live tag
            Grid.SetRow(liveSection, 1);
            Grid.SetRowSpan(liveSection, 2);
            liveSection.SetBinding(VisualElement.IsVisibleProperty, "IsLive");
            Grid.SetColumn(liveSection, 1);
            liveSection.SetBinding(VisualElement.HeightRequestProperty, new Binding("LiveSectionSize", source: this));
            liveSection.SetBinding(VisualElement.WidthRequestProperty, new Binding("LiveSectionSize", source: this));
            liveSection.SetBinding(View.MarginProperty, new Binding("LiveSectionMargin", source: this));
            liveSection.SetBinding(VisualElement.BackgroundColorProperty, "BorderColor");
            liveSection.CornerRadius = new CornerRadius(3);
            var liveSectionTrigger = new DataTrigger(typeof(global::Xamarin.Forms.PancakeView.PancakeView))
            {
                Binding = new Binding("ImageSize", source: this),
                Value = "140"
            };
            liveSectionTrigger.Setters.Add(new Setter
            {
                Property = global::Xamarin.Forms.PancakeView.PancakeView.CornerRadiusProperty,
                Value = new CornerRadius(5)
            });
            liveSection.Triggers.Add(liveSectionTrigger);

            labelLiveSection.Text = "LIVE";
            labelLiveSection.CharacterSpacing = 1.13;
            labelLiveSection.VerticalTextAlignment = TextAlignment.Center;
            labelLiveSection.SetBinding(VisualElement.HeightRequestProperty, new Binding("LiveSectionSize", source: this));
            labelLiveSection.SetBinding(VisualElement.WidthRequestProperty, new Binding("LiveSectionSize", source: this));
            labelLiveSection.SetBinding(Label.FontSizeProperty, new Binding("LiveLabelFontSize", source: this));
            labelLiveSection.SetBinding(VisualElement.BackgroundColorProperty, "BorderColor");
            labelLiveSection.FontAttributes = FontAttributes.Bold;
            labelLiveSection.HorizontalTextAlignment = TextAlignment.Center;
            labelLiveSection.TextColor = Color.White;
            liveSection.Content = labelLiveSection;
            thisLayout.Children.Add(liveSection);

            outerGrid.Children.Add(thisLayout);
            Content = outerGrid;
        }

        /// <summary>
        /// All three letters bind their size to ProFontSize on this control, so they scale
        /// together.
        /// </summary>
        void SetupProLetter(Label letter, string text)
        {
            letter.Text = text;
            letter.HorizontalTextAlignment = TextAlignment.Center;
            letter.TextColor = Color.White;
            letter.SetBinding(Label.FontSizeProperty, new Binding("ProFontSize", source: this));
            letter.FontAttributes = FontAttributes.Bold;
        }

        /// <summary>
        /// Spans all three rows and columns so the ring covers the whole photo cell.
        /// </summary>
        static void SetupBorder(Ellipse border, Brush stroke)
        {
            border.Stroke = stroke;
            Grid.SetRow(border, 0);
            Grid.SetRowSpan(border, 3);
            Grid.SetColumnSpan(border, 3);
        }

        void SetupBorderSize(Ellipse border)
        {
            // Binding both sides to ImageSize keeps each ring circular and the same size as the
            // photo grid.
            border.SetBinding(VisualElement.HeightRequestProperty, new Binding("ImageSize", source: this));
            border.SetBinding(VisualElement.WidthRequestProperty, new Binding("ImageSize", source: this));
            border.VerticalOptions = LayoutOptions.Center;
            border.HorizontalOptions = LayoutOptions.Center;
        }

        /// <summary>
        /// Looks in this control's resources, then the application's, and throws
        /// KeyNotFoundException when neither has the key, so a missing theme colour fails at
        /// construction.
        /// </summary>
        object FindStaticResource(string key)
        {
            if (Resources.TryGetValue(key, out var value))
                return value;
            // Without a running Application, only the control's own resources are searched before
            // the throw.
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            throw new KeyNotFoundException($"StaticResource not found for key {key}");
        }

        /// <summary>
        /// Sets StyleId to the registered name only when none was set, keeping any existing id.
        /// </summary>
        static void RegisterName(INameScope nameScope, string name, Element element)
        {
            nameScope.RegisterName(name, element);
            if (element.StyleId == null)
                element.StyleId = name;
        }
    }
}
