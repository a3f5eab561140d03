/*
 * Holds one group row of the tournaments list. The row has a see-all button and a nested,
 * horizontally scrolling list of tournament thumbnails.
 */
using AndroidX.RecyclerView.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using Android.Views;
using Android.Widget;
using PelraRio.Common.ViewModels;
using PelraRio.Common.ViewModels.Challenges;
using LorveNex.Droid.Views.LayoutManagers;

namespace LorveNex.Droid.UI.Adapter.Tournaments.ViewHolders
{
    public class TournamentGroupItemViewHolder : MvxRecyclerViewHolder
    {
        private readonly Button _seeAllButton;
        
        private readonly MvxRecyclerView _recyclerView;

        /// <summary>
        /// The inner adapter is created once per view holder and kept for the holder's lifetime, so
        /// a recycled row reuses the same inner list and adapter.
        /// </summary>
        private readonly AnglrRecyclerAdapter _adapter;

        public TournamentGroupItemViewHolder(View itemView, IMvxAndroidBindingContext context) : base(itemView, context)
        {
            _seeAllButton = itemView.FindViewById<Button>(LorveNex.Droid.Resource.Id.groupSeeAllBtn);
            _recyclerView = itemView.FindViewById<MvxRecyclerView>(LorveNex.Droid.Resource.Id.filterHrz);
            // Each inner item is built as a TournamentThumbnailViewHolder, which binds its own
            // image and forwards taps to its view model.
            _adapter = new AnglrRecyclerAdapter(context, (v, c) => new TournamentThumbnailViewHolder(v, c));
            _recyclerView.Adapter = _adapter;
            // Horizontal orientation makes the inner list scroll sideways instead of stacking the
            // thumbnails.
            _recyclerView.SetLayoutManager(new ZaldevanLinearLayoutManager(itemView.Context)
            {
                Orientation = LinearLayoutManager.Horizontal
            });
            this.DelayBind(() =>
            {
            });
        }
    }
}
