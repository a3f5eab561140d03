using Google.Android.Material.BottomSheet;

namespace LorveNex.Droid.Behaviors
{
    /// <summary>
    /// A bottom sheet that stays at its peek height: it cannot be dragged open or closed.
    /// </summary>
    public class LockPeekBottomSheetBehavior : BottomSheetBehavior
    {
        public LockPeekBottomSheetBehavior()
        {
            Draggable = false;
        }
    }
}
