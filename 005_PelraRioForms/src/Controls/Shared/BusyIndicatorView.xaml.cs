/*
 * A reusable busy-indicator view exposing four bindable properties (indicator visibility, message,
 * icon text and icon colour) for page bindings; each wrapper just forwards to GetValue or
 * SetValue, so bindings, styles and direct assignments share one stored value.
 */
#nullable disable
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelraRio.Forms.Controls.Shared
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BusyIndicatorView : ContentView
    {
        /// <summary>
        /// The default binding mode is OneWay, so changes flow from the bound source into the view
        /// but not back.
        /// </summary>
        public static readonly BindableProperty ActivityIndicatorVisibleProperty = BindableProperty.Create("ActivityIndicatorVisible", typeof(bool), typeof(BusyIndicatorView), null, BindingMode.OneWay);
        public bool ActivityIndicatorVisible
        {
            get { return (bool)GetValue(ActivityIndicatorVisibleProperty); }
            set { SetValue(ActivityIndicatorVisibleProperty, value); }
        }

        public static readonly BindableProperty BusyMessageProperty = BindableProperty.Create("BusyMessage", typeof(string), typeof(BusyIndicatorView), null, BindingMode.OneWay);
        public string BusyMessage
        {
            get { return (string)GetValue(BusyMessageProperty); }
            set { SetValue(BusyMessageProperty, value); }
        }

        /// <summary>
        /// Unlike the first two properties, the icon and its colour default to TwoWay, so a value
        /// set on the view is pushed back to the bound source.
        /// </summary>
        public static readonly BindableProperty FontAwesomeIconProperty = BindableProperty.Create("FontAwesomeIcon", typeof(string), typeof(BusyIndicatorView), null, BindingMode.TwoWay);
        public string FontAwesomeIcon
        {
            get
            {
                return (string)GetValue(FontAwesomeIconProperty);
            }
            set
            {
                SetValue(FontAwesomeIconProperty, value);
            }
        }
        
        public static readonly BindableProperty FontAwesomeIconColorProperty = BindableProperty.Create("FontAwesomeIconColor", typeof(Color), typeof(BusyIndicatorView), null, BindingMode.TwoWay);
        public Color FontAwesomeIconColor
        {
            get
            {
                return (Color)GetValue(FontAwesomeIconColorProperty);
            }
            set
            {
                SetValue(FontAwesomeIconColorProperty, value);
            }
        }

        /// <summary>
        /// InitializeComponent loads the compiled XAML layout and must run before any element
        /// declared there is used.
        /// </summary>
        public BusyIndicatorView()
        {
            InitializeComponent();
        }
    }
}
