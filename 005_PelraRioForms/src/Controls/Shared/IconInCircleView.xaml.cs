/*
 * Draws a glyph inside a filled circle and keeps two read-only values, CircleRadius and IconSize,
 * in step with the view's size so the markup can round the circle and scale the glyph. Two paths
 * lead to UpdateIconSize: a new layout through OnSizeAllocated, and a change to Small or Fill
 * through OnSizeChanged. Both paths read the current Width and Height, so the result depends only
 * on the present state and not on which path ran.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelraRio.Forms.Controls.Shared
{
    /// <summary>
    /// A Font Awesome glyph centred in a filled circle.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class IconInCircleView : ContentView
    {
        /// <summary>
        /// Defaults to null, so no glyph text is set until a caller supplies one.
        /// </summary>
        public static readonly BindableProperty FontAwesomeIconProperty = BindableProperty.Create(nameof(FontAwesomeIcon), typeof(string), typeof(IconInCircleView), null);
        public string FontAwesomeIcon
        {
            get => (string)GetValue(FontAwesomeIconProperty);
            set => SetValue(FontAwesomeIconProperty, value);
        }

        public static readonly BindableProperty IconColorProperty = BindableProperty.Create(nameof(IconColor), typeof(Color), typeof(IconInCircleView), Color.White);
        public Color IconColor
        {
            get => (Color)GetValue(IconColorProperty);
            set => SetValue(IconColorProperty, value);
        }

        public static readonly BindableProperty CircleColorProperty = BindableProperty.Create(nameof(CircleColor), typeof(Color), typeof(IconInCircleView), Color.Black);
        public Color CircleColor
        {
            get => (Color)GetValue(CircleColorProperty);
            set => SetValue(CircleColorProperty, value);
        }

        /// <summary>
        /// A smaller glyph, for small circles.
        /// </summary>
        public static readonly BindableProperty SmallProperty = BindableProperty.Create(nameof(Small), typeof(bool), typeof(IconInCircleView), false, propertyChanged: OnSizeChanged);
        public bool Small
        {
            get => (bool)GetValue(SmallProperty);
            set => SetValue(SmallProperty, value);
        }

        /// <summary>
        /// The glyph fills the whole circle.
        /// </summary>
        public static readonly BindableProperty FillProperty = BindableProperty.Create(nameof(Fill), typeof(bool), typeof(IconInCircleView), false, propertyChanged: OnSizeChanged);
        public bool Fill
        {
            get => (bool)GetValue(FillProperty);
            set => SetValue(FillProperty, value);
        }

        /// <summary>
        /// Holds 18 until UpdateIconSize sees a positive size or Small is set. The private setter
        /// means only this view changes it.
        /// </summary>
        public static readonly BindableProperty IconSizeProperty = BindableProperty.Create(nameof(IconSize), typeof(double), typeof(IconInCircleView), 18d);
        public double IconSize
        {
            get => (double)GetValue(IconSizeProperty);
            private set => SetValue(IconSizeProperty, value);
        }

        /// <summary>
        /// Starts at 0 and only becomes half the shorter side once a layout gives a positive width
        /// and height.
        /// </summary>
        public static readonly BindableProperty CircleRadiusProperty = BindableProperty.Create(nameof(CircleRadius), typeof(float), typeof(IconInCircleView), 0f);
        public float CircleRadius
        {
            get => (float)GetValue(CircleRadiusProperty);
            private set => SetValue(CircleRadiusProperty, value);
        }

        public IconInCircleView()
        {
            InitializeComponent();
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            // Before the first layout Width and Height are -1, so this guard leaves the last
            // radius unchanged. For example, 80 by 60 gives a radius of 30.
            if (width > 0 && height > 0)
                CircleRadius = (float)(System.Math.Min(width, height) / 2);
            // Runs even when the size is not positive. In that case UpdateIconSize can still apply
            // the Small rule.
            UpdateIconSize();
        }

        /// <summary>
        /// One handler serves both Small and Fill. It ignores the old and new values and recomputes
        /// from the current properties.
        /// </summary>
        static void OnSizeChanged(BindableObject bindable, object oldValue, object newValue) => ((IconInCircleView)bindable).UpdateIconSize();

        /// <summary>
        /// Half the circle's size, the whole of it when Fill is set, 12 when Small.
        /// </summary>
        void UpdateIconSize()
        {
            // Uses the shorter side so the glyph fits the circle, which is sized from the same
            // minimum.
            var size = System.Math.Min(Width, Height);
            // Small wins over Fill, so setting both gives 12. Otherwise, with an 80 by 60 view,
            // Fill gives 60 and the default gives 30. A size of zero or less keeps the previous
            // IconSize.
            if (Small)
                IconSize = 12;
            else if (size > 0)
                IconSize = Fill ? size : size / 2;
        }
    }
}
