// Stand-in for AndroidX.ConstraintLayout.Widget.ConstraintLayout (AndroidX ConstraintLayout): a layout
// placing children by constraints. It keeps its children; nothing is laid out.
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace AndroidX.ConstraintLayout.Widget
{
    [Register ("androidx/constraintlayout/widget/ConstraintLayout", DoNotGenerateAcw = true)]
    public class ConstraintLayout : ViewGroup
    {
        public ConstraintLayout (Context context)
            : base (context)
        {
        }

        /// <summary>The constraint set last applied to this layout.</summary>
        internal ConstraintSet AppliedConstraints { get; set; }
    }
}
