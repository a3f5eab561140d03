/*
 * Backs a RecyclerView list of friends' progress on a challenge. Each row is inflated from
 * item_challenge_details_friend_progress and wrapped in a ChallengeFriendsItemViewHolder, which
 * sets up its own bindings.
 */
using AndroidX.RecyclerView.Widget;
using PelraRio.Common.ViewModels.Challenges;
using LorveNex.Droid.UI.Adapter.Challenges.ViewHolders;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;

namespace LorveNex.Droid.UI.Adapter.Challenges
{
    public class ChallengeFriendsProgressAdapter : AnglrRecyclerAdapter
    {
        /// <summary>
        /// The view-holder factory is passed as null because OnCreateViewHolder below is overridden
        /// and builds each holder itself.
        /// </summary>
        public ChallengeFriendsProgressAdapter(IMvxAndroidBindingContext bindingContext) : base(bindingContext, null)
        {
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(Android.Views.ViewGroup parent, int viewType)
        {
            // Each row gets its own binding context, so the holder's bindings are scoped to that
            // row's data.
            var bindableView = new MvxAndroidBindingContext(parent.Context, BindingContext.LayoutInflaterHolder);
            var layoutId = LorveNex.Droid.Resource.Layout.item_challenge_details_friend_progress;
            var view = bindableView.BindingInflate(layoutId, parent, attachToRoot: false);

            return new ChallengeFriendsItemViewHolder(view, bindableView);
        }
    }
}
