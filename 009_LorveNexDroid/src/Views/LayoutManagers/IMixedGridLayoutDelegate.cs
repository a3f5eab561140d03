/*
 * Lets a grid layout ask, for each item position, whether that item spans double width.
 */
using AndroidX.RecyclerView.Widget;

namespace LorveNex.Droid.Views.LayoutManagers
{
    public interface IMixedGridLayoutDelegate
    {
        bool IsItemDoubleWide(int itemPosition);
    }
}
