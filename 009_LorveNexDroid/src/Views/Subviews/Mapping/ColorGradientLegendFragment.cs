/*
 * Builds a map legend strip: a horizontal color gradient made from the legend's unique-value
 * symbol colors, with the first and last unique-value labels placed under its left and right ends.
 * OnViewCreated runs the base setup, then builds the gradient view, then the labels. That order
 * matters because the label layout rules anchor to the gradient view's generated Id. All three
 * views are added to ContentContainer.
 */
#region

using System.Collections.Generic;
using System.Linq;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using Android.Widget;
using LorveNex.Droid.Extensions;
using Color = Android.Graphics.Color;

#endregion

namespace LorveNex.Droid.Views.Subviews.Mapping
{
    public class ColorGradientLegendFragment : BaseLegendFragment
    {
        private View _gradientView;
        private TextView _minValuetextView;
        private TextView _maxValueTextView;

        /// <summary>
        /// Calls base first, then the two setup steps. SetupMinAndMaxLabels reads _gradientView, so
        /// it must run after SetupColorGradientView.
        /// </summary>
        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            SetupColorGradientView();
            SetupMinAndMaxLabels();
        }

        private void SetupColorGradientView()
        {
            // The bar spans the full width and is 8dp tall. It has 15dp side margins and a 5dp top
            // margin.
            var gradientLayoutParams =
                new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, (int) Context.PixelsFromDP(8));
            gradientLayoutParams.SetMargins((int) Context.PixelsFromDP(15), (int) Context.PixelsFromDP(5),
                (int) Context.PixelsFromDP(15), 0);

            // A generated Id lets the RelativeLayout rules for the labels refer to this view.
            _gradientView = new View(Context)
            {
                LayoutParameters = gradientLayoutParams,
                Id = View.GenerateViewId(),
            };

            // Keyed by label, so each label contributes at most one color.
            var legendValueData = new Dictionary<string, int>();

            foreach (var legendValue in LegendInfo.LegendData.UniqueValues)
            {
                // The color comes from a fill symbol, falling back to a line symbol. Any other
                // symbol type yields null and is skipped.
                System.Drawing.Color? color = (legendValue.Symbol as Esri.ArcGISRuntime.Symbology.FillSymbol)?.Color ??
                               (legendValue.Symbol as Esri.ArcGISRuntime.Symbology.LineSymbol)?.Color;

                if (!color.HasValue) continue;
                // If a label repeats, the first entry's color is kept.
                if (legendValueData.Count > 0 && legendValueData.Keys.Any(k => k == legendValue.Label)) continue;

                // Only R, G and B are copied, so the stop is fully opaque whatever the symbol's
                // alpha.
                legendValueData.Add(legendValue.Label,
                    Color.Rgb(color.Value.R, color.Value.G, color.Value.B));
            }

            var colors = legendValueData.Values.ToArray();
            // GradientDrawable needs at least two colors, so a single color is doubled into a
            // solid bar. With no colors, null is passed and the bar gets no colors.
            if (colors.Length == 1) colors = new[] { colors[0], colors[0] };
            var gradientDrawable = new GradientDrawable(GradientDrawable.Orientation.LeftRight,
                colors.Length > 1 ? colors : null);

            _gradientView.Background = gradientDrawable;
            ContentContainer.AddView(_gradientView);
        }

        private void SetupMinAndMaxLabels()
        {
            var minValueTextViewLayoutParams =
                new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
            minValueTextViewLayoutParams.AddRule(LayoutRules.Below, _gradientView.Id);
            minValueTextViewLayoutParams.AddRule(LayoutRules.AlignLeft, _gradientView.Id);

            _minValuetextView = new TextView(Context)
            {
                LayoutParameters = minValueTextViewLayoutParams,
                TextSize = 14,
                Text = LegendInfo.LegendData.UniqueValues.First().Label
            };
            _minValuetextView.SetTextColor(Color.White);

            var maxValueTextViewLayoutParams =
                new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
            maxValueTextViewLayoutParams.AddRule(LayoutRules.Below, _gradientView.Id);
            maxValueTextViewLayoutParams.AddRule(LayoutRules.AlignRight, _gradientView.Id);

            _maxValueTextView = new TextView(Context)
            {
                LayoutParameters = maxValueTextViewLayoutParams,
                TextSize = 14,
                Text = LegendInfo.LegendData.UniqueValues.Last().Label
            };
            _maxValueTextView.SetTextColor(Color.White);

            ContentContainer.AddView(_minValuetextView);
            ContentContainer.AddView(_maxValueTextView);
        }
    }
}
