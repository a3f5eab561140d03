/*
 * Shows a row that opens a live trip. The whole item view's Click is bound to ViewLiveTripCommand,
 * so once a ViewLiveTripViewModel is the data context a tap anywhere on the row runs it; no
 * subviews are looked up.
 */
using PelraRio.Common.ValueConverters;
using PelraRio.Common.ViewModels.Profile;
using PelraRio.Common.ViewModels.Profile.Header;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;

namespace LorveNex.Droid.UI.Adapter.User.ViewHolders
{
    public class UserProfileViewLiveTripViewHolder : MvxRecyclerViewHolder
    {
        public UserProfileViewLiveTripViewHolder(Android.Views.View itemView, IMvxAndroidBindingContext context) : base(itemView, context)
        {
            this.DelayBind(() =>
            {
                var set = this.CreateBindingSet<UserProfileViewLiveTripViewHolder, ViewLiveTripViewModel>();
                set.Bind(this).For("Click").To(vm => vm.ViewLiveTripCommand);
                set.Apply();
            });
        }
    }
}
