/*
 * Custom Android view that marks a tackle item with one or two filled colour circles. The colours
 * are fixed by the constructor; the two-colour constructor also enables the second circle. OnDraw
 * paints the secondary circle first, so the primary one is drawn over their overlap.
 */
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using PelraRio.Common.Models.Enums;
using PelraRio.Common.ViewModels.FishMode.CatchFish;

namespace LorveNex.Droid.Views.Subviews.Controls
{
    public class TackleColorsView : Android.Views.View
    {
        /// <summary>
        /// With a 20-unit radius and centres 20 units apart (x = 30 and x = 50), the two circles
        /// overlap by half their width.
        /// </summary>
        private const float _circleRadius = 20f;
        private const float _circleMargin = 10f;

        Color _primaryColor; 
        bool _showSecondary;
        Color _secondaryColor;

        public TackleColorsView(Context context, Color primaryColor) : base(context)
        {
            _primaryColor = primaryColor;
        }

        public TackleColorsView(Context context, Color primaryColor, Color secondaryColor) : base(context)
        {
            _primaryColor = primaryColor;
            _secondaryColor = secondaryColor;
            _showSecondary = true;
        }

        /// <summary>
        /// The layout-inflation constructors set no colours, so the primary circle uses the default
        /// Color value and the secondary circle is hidden.
        /// </summary>
        public TackleColorsView(Context context, IAttributeSet attrs) : base(context, attrs)
        {

        }

        public TackleColorsView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {

        }

        protected override void OnDraw(Canvas canvas)
        {
            base.OnDraw(canvas);

            if (_showSecondary)
            {
                // Coordinates are raw canvas units, not density-scaled, so the circles keep a
                // fixed pixel size on every screen.
                DrawCircle(canvas, 50, 30, _secondaryColor);
            }

            DrawCircle(canvas, 30, 30, _primaryColor);
        }

        private static void DrawCircle(Canvas canvas, float x, float y, Color color)
        {
            // A new Paint is allocated for each circle on every draw pass.
            Paint paint = new Paint();
            paint.SetStyle(Paint.Style.Fill);
            paint.Color = color;

            canvas.DrawCircle(x, y, _circleRadius, paint);
        }
    }
}
