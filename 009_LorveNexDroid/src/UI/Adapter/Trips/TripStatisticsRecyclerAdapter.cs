using Android.Views;
using AndroidX.RecyclerView.Widget;
using LorveNex.Droid.UI.Adapter.Badges.ViewHolders;
using LorveNex.Droid.UI.Adapter.Trips.ViewHolders;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using PelraRio.Common.ViewModels.Badges;

namespace LorveNex.Droid.UI.Adapter.Trips
{
    /// <summary>
    /// A trip's statistics list: the earned badge groups, each a row of badges, then one row per
    /// statistic.
    /// </summary>
    public class TripStatisticsRecyclerAdapter : MvxRecyclerAdapter
    {
        public TripStatisticsRecyclerAdapter(IMvxAndroidBindingContext bindingContext) : base(bindingContext)
        {
        }

        public override int GetItemViewType(int position)
            => GetItem(position) is BadgeGroupItemViewModel ? Resource.Layout.badge_group_item : Resource.Layout.trip_details_statistic_item;

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // Each row gets its own binding context, as in AnglrRecyclerAdapter.
            var itemBindingContext = new MvxAndroidBindingContext(parent.Context, BindingContext.LayoutInflaterHolder);
            var view = InflateViewForHolder(parent, viewType, itemBindingContext);

            if (viewType == Resource.Layout.badge_group_item)
                return new BadgeGroupItemViewHolder(view, itemBindingContext);
            return new TripStatisticItemViewHolder(view, itemBindingContext);
        }
    }
}
