// Stand-in for Google.Android.Material.BottomSheet.BottomSheetBehavior (Material Components): how a bottom
// sheet sits in a CoordinatorLayout. It keeps its state, peek height and the flags the code sets; no
// finger drags it here.
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using AndroidX.CoordinatorLayout.Widget;

namespace Google.Android.Material.BottomSheet
{
    [Register ("com/google/android/material/bottomsheet/BottomSheetBehavior", DoNotGenerateAcw = true)]
    public class BottomSheetBehavior : CoordinatorLayout.Behavior
    {
        internal const int PeekHeightAuto = -1;

        public BottomSheetBehavior ()
        {
        }

        public virtual int PeekHeight { get; set; } = PeekHeightAuto;

        public virtual bool Draggable { get; set; } = true;
    }
}
