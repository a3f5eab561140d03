/*
 * Draws over a list built on AlphaIndexedRecyclerView: a dimmed overlay with a large centred
 * letter while a section is being picked, then a column of section letters along the side index.
 * It reads all geometry and state (scaled sizes, index origin, letters, selected section, show
 * flag) from the parent on each draw, so the parent must be that type and must keep those values
 * current.
 */
using Android.Content;
using Android.Graphics;
using Android.OS;
using PelraRio.Common.Extensions;
using AndroidX.RecyclerView.Widget;
using LorveNex.Droid.Views.Subviews;
using AndroidX.Core.Content;

namespace LorveNex.Droid.UI.Adapter.Gear
{
    public class AlphaIndexedItemDecoration : RecyclerView.ItemDecoration
    {
        #region Fields

        private readonly Context _context;

        #endregion

        #region Constructor

        public AlphaIndexedItemDecoration(Context context) => _context = context;

        #endregion

        #region Overrides

        /// <summary>
        /// Runs after the children are drawn, so both the overlay and the index column sit on top
        /// of the items.
        /// </summary>
        public override void OnDrawOver(Canvas canvas, RecyclerView parent, RecyclerView.State state)
        {
            base.OnDrawOver(canvas, parent, state);

            float textSize = ((AlphaIndexedRecyclerView)parent).ScaledWidth;
            float sideIndexX = ((AlphaIndexedRecyclerView)parent).SX;
            float sideIndexH = ((AlphaIndexedRecyclerView)parent).ScaledHeight;
            float sideIndexY = ((AlphaIndexedRecyclerView)parent).SY;
            string[] sectionLetters = ((AlphaIndexedRecyclerView)parent).Sections;

            var selectedSection = ((AlphaIndexedRecyclerView)parent).Section;
            var showLetter = ((AlphaIndexedRecyclerView)parent).ShowLetter;

            // The overlay appears only while ShowLetter is set and a non-empty section is
            // selected.
            if (showLetter && selectedSection != null && !selectedSection.Equals(""))
            {
                // Alpha 100 of 255 dims the whole list to about 40% black behind the big letter.
                var grayPaint = new Paint
                {
                    Color = Color.Black,
                    Alpha = 100
                };

                canvas.DrawRect(0, 0, parent.Width, parent.Height, grayPaint);

                float letterBackgroundSize = 150f;

                var backgroundRectPaint = new Paint
                {
                    Color = new Color(ContextCompat.GetColor(_context, Resource.Color.colorPrimary)),
                    TextSize = letterBackgroundSize,
                    AntiAlias = true,
                    FakeBoldText = true,
                };

                backgroundRectPaint.SetStyle(Paint.Style.Fill);

                var letterX = (canvas.Width - (int)letterBackgroundSize) / 2;
                // Ascent is negative, so subtracting half of (descent + ascent) moves the baseline
                // down far enough for the glyph's centre to sit on the canvas centre.
                var letterY = (int)(canvas.Height / 2 - ((backgroundRectPaint.Descent() + backgroundRectPaint.Ascent()) / 2)) ;

                canvas.DrawText(selectedSection.ToUpper(), letterX, letterY, backgroundRectPaint);
            }

            var alphabetPaint = new Paint
            {
                AntiAlias = true
            };
            alphabetPaint.SetStyle(Paint.Style.Fill);

            for (int i = 0; i < sectionLetters.Length; i++)
            {
                // Baselines step down by ScaledHeight per letter, starting one step below the
                // origin; with SY 20, PaddingTop 10 and ScaledHeight 30, letter 0 sits at 60 and
                // letter 2 at 120.
                float sideIndexHeight = sideIndexY + parent.PaddingTop + (sideIndexH * (i + 1));

                // The match ignores case because both sides are upper-cased.
                if (showLetter && selectedSection != null && !selectedSection.Equals("") && selectedSection != null && sectionLetters[i].ToUpper().Equals(selectedSection.ToUpper()))
                {
                    alphabetPaint.Color = Color.White;
                    alphabetPaint.Alpha = 255;
                    alphabetPaint.FakeBoldText = true;
                    alphabetPaint.TextSize = textSize / 2;

                    canvas.DrawText(sectionLetters[i].ToUpper(), sideIndexX + (alphabetPaint.TextSize / 2), sideIndexHeight,
                        alphabetPaint);

                    alphabetPaint.TextSize = textSize;
                    // The bullet is drawn at full textSize, a third of that to the left of the
                    // index and a third of a row lower than the letter.
                    canvas.DrawText("•", sideIndexX - alphabetPaint.TextSize / 3,
                        sideIndexHeight + (sideIndexH / 3), alphabetPaint);
                }
                else
                {
                    alphabetPaint.Color = new Color(ContextCompat.GetColor(_context, Resource.Color.colorPrimaryDark));
                    alphabetPaint.Alpha = 200;
                    alphabetPaint.FakeBoldText = false;
                    // Letters that are not selected are drawn at a third of textSize, so the
                    // selected one, at half, stands out.
                    alphabetPaint.TextSize = textSize / 3;

                    canvas.DrawText(sectionLetters[i].ToUpper(), sideIndexX + (alphabetPaint.TextSize / 2), sideIndexHeight,
                        alphabetPaint);
                }
            }
        }

        #endregion
    }
}
