/*
 * Shows one group of badges as a row item: a header that is either an image or a text label, an
 * optional see-all button, and a nested horizontal list of badges. The constructor finds the
 * subviews and builds the nested adapter and layout manager once per holder. All bindings wait
 * until a BadgeGroupItemViewModel arrives as data context. When the outer list recycles this
 * holder for another group, the same nested adapter is rebound to the new group's Items, so no
 * adapter is created per bind.
 */
using Android.Widget;
using PelraRio.Common.ValueConverters;
using PelraRio.Common.ViewModels.Badges;
using FFImageLoading.Cross;
using LorveNex.Droid.UI.Adapter.Badges.ViewHolders;
using LorveNex.Droid.Views.LayoutManagers;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Converters;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;

namespace LorveNex.Droid.UI.Adapter.Badges.ViewHolders
{
    public class BadgeGroupItemViewHolder : MvxRecyclerViewHolder
    {
        private readonly MvxCachedImageView _brandImageView;
        private readonly Button _seeAllButton;
        private readonly TextView _headerTextView;

        private readonly MvxRecyclerView _badgeRecyclerView;
        private readonly AnglrRecyclerAdapter _badgeAdapter;

        public BadgeGroupItemViewHolder(Android.Views.View itemView, IMvxAndroidBindingContext context) : base(itemView, context)
        {
            _brandImageView = itemView.FindViewById<MvxCachedImageView>(Resource.Id.item_group_badge_image);
            _headerTextView = itemView.FindViewById<TextView>(Resource.Id.item_group_badge_text);
            _seeAllButton = itemView.FindViewById<Button>(Resource.Id.item_group_see_all);

            _badgeRecyclerView = itemView.FindViewById<MvxRecyclerView>(2131231039);
            // Each badge in the nested list gets a BadgeItemViewHolder built from the same binding
            // context as this holder.
            _badgeAdapter = new AnglrRecyclerAdapter(context, (v, c) => new BadgeItemViewHolder(v, c));
            _badgeRecyclerView.Adapter = _badgeAdapter;
            _badgeRecyclerView.SetLayoutManager(new ZaldevanLinearLayoutManager(itemView.Context)
            {
                Orientation = AndroidX.RecyclerView.Widget.LinearLayoutManager.Horizontal
            });

            this.DelayBind(() =>
            {
                var set = this.CreateBindingSet<BadgeGroupItemViewHolder, BadgeGroupItemViewModel>();
                set.Bind(_brandImageView).For(v => v.ImagePath).To(vm => vm.HeaderImagePath);
                // The image and the text label are bound to the same HasImageHeader flag through
                // opposite converters, so when the flag is true the image shows and the label
                // hides, and the reverse when it is false.
                set.Bind(_brandImageView).For("Visibility").To(vm => vm.HasImageHeader).WithConversion("Visibility");
                set.Bind(_headerTextView).For("Visibility").To(vm => vm.HasImageHeader).WithConversion("InvertedVisibility");
                set.Bind(_seeAllButton).To(vm => vm.SeeAllForGroupCommand);
                set.Bind(_seeAllButton).For("Visibility").To(vm => vm.CanNavigateToAll).WithConversion("Visibility");
                set.Bind(_badgeAdapter).For(v => v.ItemsSource).To(vm => vm.Items);
                set.Bind(_badgeAdapter).For(v => v.ItemClick).To(vm => vm.ItemTappedCommand);
                set.Apply();
            });
        }
    }
}
