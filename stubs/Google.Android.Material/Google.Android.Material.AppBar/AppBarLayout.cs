// Stand-in for Google.Android.Material.AppBar.AppBarLayout (Material Components): the collapsing top bar
// of a CoordinatorLayout, and its behavior. It keeps its children and its expanded state; no finger
// drags it here.
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Widget;
using AndroidX.CoordinatorLayout.Widget;

namespace Google.Android.Material.AppBar
{
    [Register ("com/google/android/material/appbar/AppBarLayout", DoNotGenerateAcw = true)]
    public class AppBarLayout : LinearLayout
    {
        public AppBarLayout (Context context)
            : base (context)
        {
        }

        [Register ("com/google/android/material/appbar/AppBarLayout$Behavior", DoNotGenerateAcw = true)]
        public class Behavior : CoordinatorLayout.Behavior
        {
            public Behavior ()
            {
            }

            internal DragCallback Callback { get; private set; }

            public virtual void SetDragCallback (DragCallback callback) => Callback = callback;

            /// <summary>Says whether a finger may drag the bar (none drags it here).</summary>
            [Register ("com/google/android/material/appbar/AppBarLayout$Behavior$DragCallback", DoNotGenerateAcw = true)]
            public abstract class DragCallback : Java.Lang.Object
            {
                public abstract bool CanDrag (AppBarLayout appBarLayout);
            }
        }
    }
}
