/*
 * Binds one badge cell to a BadgeView. The view is found once when the holder is built, and its
 * DataContext follows the cell's UserBadge as soon as the holder gets a data context.
 */
using Android.Views;
using LorveNex.Droid.Views.Subviews.Badges;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using PelraRio.Common.ViewModels.Badges;

namespace LorveNex.Droid.UI.Adapter.Badges.ViewHolders
{
    /// <summary>
    /// One badge of a badge row, drawn by a BadgeView bound to the badge.
    /// </summary>
    public class BadgeItemViewHolder : MvxRecyclerViewHolder
    {
        public BadgeItemViewHolder(View itemView, IMvxAndroidBindingContext context) : base(itemView, context)
        {
            var badgeView = itemView.FindViewById<BadgeView>(Resource.Id.badge_item_badgeview);

            // DelayBind holds the binding until a DataContext is set. Afterwards the bindings
            // follow each new DataContext the adapter gives when it reuses the holder.
            this.DelayBind(() =>
            {
                var set = this.CreateBindingSet<BadgeItemViewHolder, BadgeCellViewModel>();
                set.Bind(badgeView).For(v => v.DataContext).To(vm => vm.UserBadge);
                set.Apply();
            });
        }
    }
}
