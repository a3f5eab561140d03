/*
 * Whenever items are inserted into the observed adapter, smooth-scrolls the given MvxRecyclerView
 * to the first new position; for example, adding two rows after three existing ones gives
 * positionStart 3, so the list scrolls to index 3.
 */
using AndroidX.RecyclerView.Widget;
using MvvmCross.DroidX.RecyclerView;

namespace LorveNex.Droid.UI.Adapter.AnglrVision
{
    public class DetectedImageRecyclerAdapterDataObserver : RecyclerView.AdapterDataObserver
    {
        private readonly MvxRecyclerView _recycler;

        public DetectedImageRecyclerAdapterDataObserver(MvxRecyclerView recycler)
        {
            this._recycler = recycler;
        }

        public override void OnItemRangeInserted(int positionStart, int itemCount)
        {
            base.OnItemRangeInserted(positionStart, itemCount);
            _recycler.SmoothScrollToPosition(positionStart);
        }
    }
}
