/*
 * Shows one tournament thumbnail in a nested strip. Once the binding context is ready, the image
 * path is bound from the wrapped challenge item. A touch that ends on the image runs the wrapper's
 * TappedCommand and passes the wrapper itself as the parameter.
 */
using System;
using FFImageLoading.Cross;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using Android.Views;
using Android.Widget;
using AndroidX.ConstraintLayout.Widget;
using PelraRio.Common.ViewModels;
using PelraRio.Common.ViewModels.Challenges;

namespace LorveNex.Droid.UI.Adapter.Tournaments.ViewHolders
{
    public class TournamentThumbnailViewHolder : MvxRecyclerViewHolder
    {
        private readonly MvxCachedImageView _profilePicImageView;

        public TournamentThumbnailViewHolder(View itemView, IMvxAndroidBindingContext context) : base(itemView, context)
        {
            _profilePicImageView = itemView.FindViewById<MvxCachedImageView>(LorveNex.Droid.Resource.Id.tournamentThumbnailImg);
            
            _profilePicImageView.Touch += OnImageTouched;
            
            // DelayBind waits until a DataContext is available before the binding set is created
            // and applied.
            this.DelayBind(() =>
            {
                var set = this.CreateBindingSet<TournamentThumbnailViewHolder, NestedCollectionItemViewModel<ChallengeItemViewModel>>();
                
                set.Bind(_profilePicImageView).For(v => v.ImagePath).To(vm => vm.Item.ImagePath);

                set.Apply();
            });
        }
        
        private void OnImageTouched(object sender, View.TouchEventArgs e)
        {
            // Only the finger-lift completes a tap. Down and move events return early, so one
            // touch runs the command at most once.
            if (e.Event.Action != MotionEventActions.Up)
                return;

            // If the context is null or not the expected wrapper type, the touch does nothing.
            if (!(DataContext is NestedCollectionItemViewModel<ChallengeItemViewModel> vm))
                return;
            
            vm.TappedCommand.Execute(vm);
        }
    }
}
