/*
 * Adds the refresh cycle for challenge progress screens, whose subclasses supply UpdateProgress
 * and CatchSelected. UpdateProgress is called after base initialization and again each time the
 * view appears, so returning to the screen recalculates progress. CatchSelectedCommand forwards
 * the tapped catch item to CatchSelected.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using JalvoTro.Web.Api.Models.Tournaments;
using PelraRio.Common.ViewModels.Trips;
using MvvmCross.Commands;

namespace PelraRio.Common.ViewModels.Challenges
{
    public abstract class ChallengeProgressViewModelEx : ChallengeProgressViewModel
    {
        #region Fields  

        private List<TripPhotoItemViewModel> _waypoints = new List<TripPhotoItemViewModel>();
        #endregion

        #region Bindable Properties

        /// <summary>
        /// List&lt;T&gt; raises no change events of its own, so the view is notified only when a
        /// new list is assigned here.
        /// </summary>
        public List<TripPhotoItemViewModel> Waypoints { get => _waypoints; set => SetProperty(ref _waypoints, value); }

        #endregion

        public override async Task Initialize()
        {
            await base.Initialize();
            UpdateProgress();
        }

        public override void ViewAppeared()
        {
            base.ViewAppeared();
            UpdateProgress();
        }

        public IMvxAsyncCommand<TripPhotoItemViewModel> CatchSelectedCommand => new MvxAsyncCommand<TripPhotoItemViewModel>(CatchSelected);

        protected abstract void UpdateProgress(bool waitForLock = true);

        protected abstract Task CatchSelected(TripPhotoItemViewModel vm);

        protected class ChallengeProgressException : Exception
        {
            public ChallengeProgressException(string message) : base(message)
            {         
            }
        }
    }
}
