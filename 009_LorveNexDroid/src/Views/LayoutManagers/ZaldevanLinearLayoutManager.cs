using Android.Content;
using AndroidX.RecyclerView.Widget;

namespace LorveNex.Droid.Views.LayoutManagers
{
    /// <summary>
    /// The app's linear layout manager for its recycler views.
    /// </summary>
    public class ZaldevanLinearLayoutManager : LinearLayoutManager
    {
        public ZaldevanLinearLayoutManager(Context context) : base(context)
        {
        }

        public ZaldevanLinearLayoutManager(Context context, int orientation, bool reverseLayout) : base(context, orientation, reverseLayout)
        {
        }
    }
}
