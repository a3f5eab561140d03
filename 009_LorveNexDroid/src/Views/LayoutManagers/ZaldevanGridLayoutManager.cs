using Android.Content;
using AndroidX.RecyclerView.Widget;

namespace LorveNex.Droid.Views.LayoutManagers
{
    /// <summary>
    /// The app's grid layout manager for its recycler views.
    /// </summary>
    public class ZaldevanGridLayoutManager : GridLayoutManager
    {
        public ZaldevanGridLayoutManager(Context context, int spanCount) : base(context, spanCount)
        {
        }
    }
}
