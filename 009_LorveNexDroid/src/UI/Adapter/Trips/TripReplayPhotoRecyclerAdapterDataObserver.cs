/*
 * Scrolls a recycler view toward new items: once registered on an adapter, each insertion
 * notification smoothly scrolls the held view to the first inserted position.
 */
using AndroidX.RecyclerView.Widget;
using MvvmCross.DroidX.RecyclerView;

namespace LorveNex.Droid.UI.Adapter.Trips
{
    public class TripReplayPhotoRecyclerAdapterDataObserver : RecyclerView.AdapterDataObserver
    {
        private readonly MvxRecyclerView _recycler;
        
        public TripReplayPhotoRecyclerAdapterDataObserver(MvxRecyclerView recycler)
        {
            _recycler = recycler;
        }

        public override void OnItemRangeInserted(int positionStart, int itemCount)
        {
            base.OnItemRangeInserted(positionStart, itemCount);
            // Targets the start of the range, so inserting three items at position 8 scrolls to 8.
            _recycler.SmoothScrollToPosition(positionStart);
        }
    }
}
