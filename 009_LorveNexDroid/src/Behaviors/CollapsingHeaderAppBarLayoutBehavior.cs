using Google.Android.Material.AppBar;

namespace LorveNex.Droid.Behaviors
{
    /// <summary>
    /// The behaviour of a details screen's collapsing header: it collapses as the content below
    /// scrolls, but a drag on the header itself (a map) goes to the header's views, not to
    /// collapsing it.
    /// </summary>
    public class CollapsingHeaderAppBarLayoutBehavior : AppBarLayout.Behavior
    {
        public CollapsingHeaderAppBarLayoutBehavior()
        {
            SetDragCallback(new NoDragCallback());
        }

        class NoDragCallback : DragCallback
        {
            public override bool CanDrag(AppBarLayout appBarLayout) => false;
        }
    }
}
