// Stand-in for AndroidX.CoordinatorLayout.Widget.CoordinatorLayout (AndroidX CoordinatorLayout): a layout
// whose children react to each other through behaviors. It keeps its children; nothing is laid out.
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace AndroidX.CoordinatorLayout.Widget
{
    [Register ("androidx/coordinatorlayout/widget/CoordinatorLayout", DoNotGenerateAcw = true)]
    public class CoordinatorLayout : ViewGroup
    {
        public CoordinatorLayout (Context context)
            : base (context)
        {
        }

        [Register ("androidx/coordinatorlayout/widget/CoordinatorLayout$LayoutParams", DoNotGenerateAcw = true)]
        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams (int width, int height)
                : base (width, height)
            {
            }

            public virtual Behavior Behavior { get; set; }
        }

        /// <summary>How a child reacts to its siblings; the layout keeps it in the child's layout parameters.</summary>
        [Register ("androidx/coordinatorlayout/widget/CoordinatorLayout$Behavior", DoNotGenerateAcw = true)]
        public abstract class Behavior : Java.Lang.Object
        {
            protected Behavior ()
            {
            }
        }
    }
}
