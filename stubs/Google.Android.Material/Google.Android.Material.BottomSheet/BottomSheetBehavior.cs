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
        public const int StateDragging = 1;
        public const int StateSettling = 2;
        public const int StateExpanded = 3;
        public const int StateCollapsed = 4;
        public const int StateHidden = 5;
        public const int StateHalfExpanded = 6;
        public const int PeekHeightAuto = -1;

        public BottomSheetBehavior ()
        {
        }

        public BottomSheetBehavior (Context context, IAttributeSet attrs)
            : base (context, attrs)
        {
        }

        protected BottomSheetBehavior (IntPtr javaReference, JniHandleOwnership transfer)
            : base (javaReference, transfer)
        {
        }

        public virtual int State { get; set; } = StateCollapsed;

        public virtual int PeekHeight { get; set; } = PeekHeightAuto;

        public virtual bool Hideable { get; set; }

        public virtual bool SkipCollapsed { get; set; }

        public virtual bool Draggable { get; set; } = true;
    }
}
