using System.Linq;
using Android.Content;
using Android.Util;
using Android.Views;
using LorveNex.Droid.Extensions;
using MvvmCross.DroidX.RecyclerView;

namespace LorveNex.Droid.Views.Subviews
{
    /// <summary>
    /// A recycler view with a letter index down its right edge. The letters are the keys of the
    /// adapter's GetMapIndex; touching one scrolls to its position. AlphaIndexedItemDecoration
    /// draws the index from the sizes and state kept here.
    /// </summary>
    public class AlphaIndexedRecyclerView : MvxRecyclerView
    {
        public AlphaIndexedRecyclerView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        /// <summary>
        /// Width of the index strip, also the text size it is drawn with.
        /// </summary>
        public float ScaledWidth => Context.PixelsFromDP(40);

        /// <summary>
        /// Left edge of the index strip.
        /// </summary>
        public float SX => Width - PaddingRight - ScaledWidth;

        /// <summary>
        /// Top of the index strip.
        /// </summary>
        public float SY => 0;

        /// <summary>
        /// Height of one letter's slot: the strip's height shared by the letters.
        /// </summary>
        public float ScaledHeight => Sections.Length == 0 ? 0 : (Height - PaddingTop - PaddingBottom) / (float)Sections.Length;

        public string[] Sections => (Adapter as IAlphaIndexedAdapter)?.GetMapIndex()?.Keys.ToArray() ?? new string[0];

        /// <summary>
        /// The letter last touched.
        /// </summary>
        public string Section { get; private set; }

        /// <summary>
        /// True while a finger is on the index.
        /// </summary>
        public bool ShowLetter { get; private set; }

        public override bool OnTouchEvent(MotionEvent e)
        {
            var sections = Sections;
            if (!ShowLetter && (e.GetX() < SX || sections.Length == 0))
                return base.OnTouchEvent(e);

            var slot = (int)((e.GetY() - SY - PaddingTop) / ScaledHeight);
            Section = sections[System.Math.Max(0, System.Math.Min(sections.Length - 1, slot))];
            ShowLetter = e.Action != MotionEventActions.Up && e.Action != MotionEventActions.Cancel;

            var index = (Adapter as IAlphaIndexedAdapter).GetMapIndex();
            if (index.TryGetValue(Section, out var position))
                GetLayoutManager()?.ScrollToPosition(position);

            Invalidate();
            return true;
        }
    }
}
