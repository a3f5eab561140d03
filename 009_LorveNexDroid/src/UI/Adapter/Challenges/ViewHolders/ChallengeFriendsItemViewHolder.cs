/*
 * Binds one row of the friend-progress list to a FriendProgressListItemViewModel. The constructor
 * looks up the row's avatar, name and catch-count texts, a view-catches button and a
 * ChallengeProgressView. It sets fixed display options and defers the bindings until a data
 * context is assigned. The layout must contain all five ids, because each view is used right after
 * lookup.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using PelraRio.Common.ViewModels.Challenges;
using FFImageLoading.Cross;
using FFImageLoading.Transformations;
using FFImageLoading.Work;
using LorveNex.Droid.UI.Challenges;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;

namespace LorveNex.Droid.UI.Adapter.Challenges.ViewHolders
{
    public class ChallengeFriendsItemViewHolder : MvxRecyclerViewHolder
    {
        readonly MvxCachedImageView _imageView;
        readonly TextView _challengeDetailsFriendProgressNameTextview;
        readonly TextView _challengeDetailsFriendProgressCatchesTextview;
        readonly Button _challengeDetailsFriendProgressViewCatchesButton;
        /// <summary>
        /// Each row hides the header of its progress view, leaving only the bar.
        /// </summary>
        readonly ChallengeProgressView _challengeFriendDetailsProgressview;

        public ChallengeFriendsItemViewHolder(View itemView, IMvxAndroidBindingContext context) : base(itemView, context)
        {
            _imageView = itemView.FindViewById<MvxCachedImageView>(Resource.Id.challengeDetailsFriendProgressImageView);
            _challengeDetailsFriendProgressNameTextview = itemView.FindViewById<TextView>(Resource.Id.challengeDetailsFriendProgressNameTextview);
            _challengeDetailsFriendProgressCatchesTextview = itemView.FindViewById<TextView>(Resource.Id.challengeDetailsFriendProgressCatchesTextview);
            _challengeDetailsFriendProgressViewCatchesButton = itemView.FindViewById<Button>(Resource.Id.challengeDetailsFriendProgressViewCatchesButton);
            _challengeFriendDetailsProgressview = itemView.FindViewById<ChallengeProgressView>(Resource.Id.challengeFriendDetailsProgressview);
            _challengeFriendDetailsProgressview.ShowHeader = false;

            // Transformations run in the order they are added. The image is filled white first,
            // then cropped to a circle with a 16-unit border in the given colour.
            _imageView.Transformations.Add(new ColorFillTransformation("#ffffff"));
            _imageView.Transformations.Add(new CircleTransformation(16, "#f9b625"));

            // DelayBind runs this block only once the holder receives a data context, so the
            // binding set is created after an item view model exists.
            this.DelayBind(() =>
            {
                var bindingSet = this.CreateBindingSet<ChallengeFriendsItemViewHolder, FriendProgressListItemViewModel>();
                // The avatar path comes from the nested ProfileImageViewModel.
                bindingSet.Bind(_imageView).For(v => v.ImagePath).To(vm => vm.ProfileImageViewModel.ImagePath);

                bindingSet.Bind(_challengeDetailsFriendProgressNameTextview).For(v => v.Text).To(vm => vm.Name);
                bindingSet.Bind(_challengeDetailsFriendProgressCatchesTextview).For(v => v.Text).To(vm => vm.CountLabelText);
                bindingSet.Bind(_challengeFriendDetailsProgressview).For(v => v.CompletionPercent).To(vm => vm.CompletionPercent);
                // With no For, the button binds to its default target, so tapping it runs
                // ViewCatchesCommand.
                bindingSet.Bind(_challengeDetailsFriendProgressViewCatchesButton).To(vm => vm.ViewCatchesCommand);
                // The view model's colour is turned into a platform colour by the converter
                // registered as "NativeColor" before it reaches the progress bar.
                bindingSet.Bind(_challengeFriendDetailsProgressview).For(v => v.ProgressBarColor).To(vm => vm.ProgressBarColor).WithConversion("NativeColor");
                bindingSet.Apply();
            });
        }
    }
}
