using AndroidX.RecyclerView.Widget;

namespace LorveNex.Droid.Views.LayoutManagers
{
    /// <summary>
    /// For a two-column grid: an item the delegate calls double wide takes both columns, any
    /// other one column.
    /// </summary>
    public class MixedGridLayoutSpanSizeLookup : GridLayoutManager.SpanSizeLookup
    {
        readonly IMixedGridLayoutDelegate _layoutDelegate;

        public MixedGridLayoutSpanSizeLookup(IMixedGridLayoutDelegate layoutDelegate)
        {
            _layoutDelegate = layoutDelegate;
        }

        public override int GetSpanSize(int position) => _layoutDelegate.IsItemDoubleWide(position) ? 2 : 1;
    }
}
