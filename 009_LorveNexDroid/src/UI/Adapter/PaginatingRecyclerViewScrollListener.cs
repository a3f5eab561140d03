/*
 * Scroll listener that runs a load-more command once the last visible row comes within a set
 * distance of the list's end.
 */
using System.Windows.Input;
using AndroidX.RecyclerView.Widget;

namespace LorveNex.Droid.UI.Adapter
{
    public class PaginatingRecyclerViewScrollListener : RecyclerView.OnScrollListener
    {
		public ICommand LoadMoreDataCommand { get; set; }

        private readonly LinearLayoutManager _layoutManager;
        private readonly int _loadingThreshold;

        public PaginatingRecyclerViewScrollListener(LinearLayoutManager layoutManager, int loadingThreshold)
        {
            _layoutManager = layoutManager;
            _loadingThreshold = loadingThreshold;
        }

        public override void OnScrolled(RecyclerView recyclerView, int dx, int dy)
        {
            base.OnScrolled(recyclerView, dx, dy);
            var totalItemCount = _layoutManager.ItemCount;
            var lastVisibleItem = _layoutManager.FindLastVisibleItemPosition();

            // Example: with 50 items and a threshold of 5, this fires once the last visible
            // position reaches 45. It is checked on every scroll callback in that range, so only
            // CanExecute prevents repeated loads.
            if (totalItemCount <= (lastVisibleItem + _loadingThreshold))
            {
                if (LoadMoreDataCommand?.CanExecute(null) ?? false)
                    LoadMoreDataCommand.Execute(null);
            }
        }
    }
}
