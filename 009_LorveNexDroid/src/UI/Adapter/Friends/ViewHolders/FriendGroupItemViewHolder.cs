/*
 * Sets up a friend-group row that holds its own horizontal RecyclerView of friend thumbnails. A
 * See All button is also looked up. The nested list gets an AnglrRecyclerAdapter whose factory
 * makes a FriendThumbnailViewHolder for each item. Its layout manager is a
 * ZaldevanLinearLayoutManager set to horizontal orientation.
 */
using Android.Telephony;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using FFImageLoading.Cross;
using FFImageLoading.Work;
using LorveNex.Droid.UI.Challenges;
using LorveNex.Droid.Views.LayoutManagers;
using MvvmCross;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;

namespace LorveNex.Droid.UI.Adapter.Friends.ViewHolders
{
    public class FriendGroupItemViewHolder : MvxRecyclerViewHolder
    {
        private readonly Button _seeAllButton;
        private readonly MvxRecyclerView _recyclerView;
        private readonly AnglrRecyclerAdapter _adapter;

        public FriendGroupItemViewHolder(View itemView, IMvxAndroidBindingContext context) : base(itemView, context)
        {
            _seeAllButton = itemView.FindViewById<Button>(Resource.Id.seeAllButton);     
            _recyclerView = itemView.FindViewById<MvxRecyclerView>(Resource.Id.recyclerview);     

            // Passing the row's binding context gives the nested adapter the same inflater source
            // as the row.
            _adapter = new AnglrRecyclerAdapter(context, (v, c) => new FriendThumbnailViewHolder(v, c));
            _recyclerView.Adapter = _adapter;
            // Horizontal orientation turns the nested list into a side-scrolling strip inside the
            // vertical parent list.
            _recyclerView.SetLayoutManager(new ZaldevanLinearLayoutManager(itemView.Context) { Orientation = RecyclerView.Horizontal });

            this.DelayBind(() =>
            {
            });
        }
    }
}
