// Stand-in for Sharpnado.Tabs: the tab host, tab items, badge and view switcher the bottom bar uses, as
// plain layouts that keep what the XAML sets. The tab host and the switcher share the selected index.
using Xamarin.Forms;

[assembly: XmlnsDefinition("http://sharpnado.com", "Sharpnado.Tabs")]

namespace Sharpnado.Tabs
{
    public static class Initializer
    {
        public static bool IsInitialized { get; private set; }

        /// <summary>
        /// Both flags are ignored and this only records that Initialize ran, while Sharpnado's
        /// Initialize also sets up its logging from them.
        /// </summary>
        public static void Initialize(bool loggerEnable, bool debugLogEnable)
        {
            IsInitialized = true;
        }
    }

    public enum TabType
    {
        /// <summary>
        /// Only Top is defined here; Sharpnado's TabType also has Bottom.
        /// </summary>
        Top
    }

    /// <summary>
    /// Keeps its text and colors but draws nothing, because no content is built from them.
    /// Sharpnado's BadgeView renders the text as a colored badge.
    /// </summary>
    public class BadgeView : ContentView
    {
        public static readonly BindableProperty TextProperty =
            BindableProperty.Create(nameof(Text), typeof(string), typeof(BadgeView), null);

        public static readonly BindableProperty TextColorProperty =
            BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(BadgeView), Color.Default);

        public static readonly BindableProperty BorderColorProperty =
            BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(BadgeView), Color.Default);

        public static readonly BindableProperty TextSizeProperty =
            BindableProperty.Create(nameof(TextSize), typeof(double), typeof(BadgeView), 0d);

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public Color TextColor
        {
            get => (Color)GetValue(TextColorProperty);
            set => SetValue(TextColorProperty, value);
        }

        public Color BorderColor
        {
            get => (Color)GetValue(BorderColorProperty);
            set => SetValue(BorderColorProperty, value);
        }

        public double TextSize
        {
            get => (double)GetValue(TextSizeProperty);
            set => SetValue(TextSizeProperty, value);
        }
    }

    /// <summary>A tab: its label, icon and badge. The badge is a child, so it shares the tab's binding
    /// context.</summary>
    public class BottomTabItem : ContentView
    {
        public static readonly BindableProperty LabelProperty =
            BindableProperty.Create(nameof(Label), typeof(string), typeof(BottomTabItem), null);

        public static readonly BindableProperty IconImageSourceProperty =
            BindableProperty.Create(nameof(IconImageSource), typeof(ImageSource), typeof(BottomTabItem), null,
                propertyChanged: (b, o, n) =>
                {
                    if (n != null)
                        SetInheritedBindingContext((BindableObject)n, b.BindingContext);
                });

        public static readonly BindableProperty BadgeProperty =
            BindableProperty.Create(nameof(Badge), typeof(BadgeView), typeof(BottomTabItem), null,
                propertyChanged: (b, o, n) => ((BottomTabItem)b).Content = (View)n);

        public static readonly BindableProperty SelectedTabColorProperty =
            BindableProperty.Create(nameof(SelectedTabColor), typeof(Color), typeof(BottomTabItem), Color.Default);

        public static readonly BindableProperty UnselectedLabelColorProperty =
            BindableProperty.Create(nameof(UnselectedLabelColor), typeof(Color), typeof(BottomTabItem), Color.Default);

        public static readonly BindableProperty UnselectedIconColorProperty =
            BindableProperty.Create(nameof(UnselectedIconColor), typeof(Color), typeof(BottomTabItem), Color.Default);

        public static readonly BindableProperty LabelSizeProperty =
            BindableProperty.Create(nameof(LabelSize), typeof(double), typeof(BottomTabItem), 0d);

        public static readonly BindableProperty IconSizeProperty =
            BindableProperty.Create(nameof(IconSize), typeof(double), typeof(BottomTabItem), 0d);

        public static readonly BindableProperty IsTextVisibleProperty =
            BindableProperty.Create(nameof(IsTextVisible), typeof(bool), typeof(BottomTabItem), true);

        public string Label
        {
            get => (string)GetValue(LabelProperty);
            set => SetValue(LabelProperty, value);
        }

        public ImageSource IconImageSource
        {
            get => (ImageSource)GetValue(IconImageSourceProperty);
            set => SetValue(IconImageSourceProperty, value);
        }

        public BadgeView Badge
        {
            get => (BadgeView)GetValue(BadgeProperty);
            set => SetValue(BadgeProperty, value);
        }

        public Color SelectedTabColor
        {
            get => (Color)GetValue(SelectedTabColorProperty);
            set => SetValue(SelectedTabColorProperty, value);
        }

        public Color UnselectedLabelColor
        {
            get => (Color)GetValue(UnselectedLabelColorProperty);
            set => SetValue(UnselectedLabelColorProperty, value);
        }

        public Color UnselectedIconColor
        {
            get => (Color)GetValue(UnselectedIconColorProperty);
            set => SetValue(UnselectedIconColorProperty, value);
        }

        public double LabelSize
        {
            get => (double)GetValue(LabelSizeProperty);
            set => SetValue(LabelSizeProperty, value);
        }

        public double IconSize
        {
            get => (double)GetValue(IconSizeProperty);
            set => SetValue(IconSizeProperty, value);
        }

        public bool IsTextVisible
        {
            get => (bool)GetValue(IsTextVisibleProperty);
            set => SetValue(IsTextVisibleProperty, value);
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            if (IconImageSource != null)
                SetInheritedBindingContext(IconImageSource, BindingContext);
        }
    }

    /// <summary>Holds the tabs; tapping one makes it the selected index.</summary>
    public class TabHostView : StackLayout
    {
        public static readonly BindableProperty SelectedIndexProperty =
            BindableProperty.Create(nameof(SelectedIndex), typeof(int), typeof(TabHostView), -1, BindingMode.TwoWay);

        /// <summary>
        /// TabType and IsSegmented are only stored, and the bar is always a plain horizontal stack.
        /// Sharpnado styles the bar from them, as top or bottom tabs or a bordered segmented
        /// control.
        /// </summary>
        public static readonly BindableProperty TabTypeProperty =
            BindableProperty.Create(nameof(TabType), typeof(TabType), typeof(TabHostView), TabType.Top);

        public static readonly BindableProperty IsSegmentedProperty =
            BindableProperty.Create(nameof(IsSegmented), typeof(bool), typeof(TabHostView), false);

        public TabHostView()
        {
            Orientation = StackOrientation.Horizontal;
            ChildAdded += (sender, e) =>
            {
                var tap = new TapGestureRecognizer();
                tap.Tapped += (s, a) => SelectedIndex = Children.IndexOf((View)e.Element);
                ((View)e.Element).GestureRecognizers.Add(tap);
            };
        }

        public int SelectedIndex
        {
            get => (int)GetValue(SelectedIndexProperty);
            set => SetValue(SelectedIndexProperty, value);
        }

        public TabType TabType
        {
            get => (TabType)GetValue(TabTypeProperty);
            set => SetValue(TabTypeProperty, value);
        }

        public bool IsSegmented
        {
            get => (bool)GetValue(IsSegmentedProperty);
            set => SetValue(IsSegmentedProperty, value);
        }
    }

    /// <summary>Holds one view per tab and shows the one at SelectedIndex.</summary>
    public class ViewSwitcher : Grid
    {
        public static readonly BindableProperty SelectedIndexProperty =
            BindableProperty.Create(nameof(SelectedIndex), typeof(int), typeof(ViewSwitcher), -1, BindingMode.TwoWay,
                propertyChanged: (b, o, n) => ((ViewSwitcher)b).ShowSelected());

        /// <summary>
        /// Animate is stored but never read, since ShowSelected only toggles IsVisible. Sharpnado's
        /// ViewSwitcher animates the change when Animate is true.
        /// </summary>
        public static readonly BindableProperty AnimateProperty =
            BindableProperty.Create(nameof(Animate), typeof(bool), typeof(ViewSwitcher), true);

        public ViewSwitcher()
        {
            ChildAdded += (sender, e) => ShowSelected();
        }

        public int SelectedIndex
        {
            get => (int)GetValue(SelectedIndexProperty);
            set => SetValue(SelectedIndexProperty, value);
        }

        public bool Animate
        {
            get => (bool)GetValue(AnimateProperty);
            set => SetValue(AnimateProperty, value);
        }

        void ShowSelected()
        {
            for (var i = 0; i < Children.Count; i++)
                Children[i].IsVisible = i == SelectedIndex;
        }
    }
}
