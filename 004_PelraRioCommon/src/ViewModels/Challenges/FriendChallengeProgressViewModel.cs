/*
 * Shows a friend's progress in one challenge from catches handed over at navigation rather than
 * fetched here. Prepare stores the participation, its challenge, the user id and a list copy of
 * the catches. UpdateProgress turns these into the count label, a capped completion fraction, the
 * progress colour and one photo tile per catch. CatchSelected maps a tapped tile back to its catch
 * by id and opens that catch's photo, resolved as another user's photo, in the photo viewer. Both
 * methods depend on Prepare having run first.
 */
using JalvoTro.Web.Api.Models.Catch;
using JalvoTro.Web.Api.Models.Waypoint;
using PelraRio.Common.Models.Enums;
using PelraRio.Common.Models.Navigation.Bundles;
using PelraRio.Common.ServiceDefinition.Data;
using PelraRio.Common.Services.Media;
using PelraRio.Common.ViewModels.Photos;
using PelraRio.Common.ViewModels.Trips;
using PelraRio.Domain;
using PelraRio.Domain.Tournaments;
using MvvmCross;
using MvvmCross.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace PelraRio.Common.ViewModels.Challenges
{
    /// <summary>
    /// Navigation payload for the friend progress screen; the caller supplies the catches, so the
    /// screen shows exactly the catches passed in.
    /// </summary>
    public class FriendChallengeProgressParams
    {
        public Participation Participant { get; }
        public string UserId { get; }
        public IEnumerable<CatchModelV3> Catches;

        public FriendChallengeProgressParams(string userId, Participation participant, IEnumerable<CatchModelV3> catches)
        {
            Participant = participant;
            UserId = userId;
            Catches = catches;
        }
    }

    public class FriendChallengeProgressViewModel : ChallengeProgressViewModelEx, IMvxViewModel<FriendChallengeProgressParams>
    {
        Challenge _challenge;
        Participation _participant;
        string _userId;
        List<CatchModelV3> _catches;
        private readonly MediaService _mediaService = Mvx.IoCProvider.Resolve<MediaService>();
        private readonly ISpeciesDataService _speciesDataService = Mvx.IoCProvider.Resolve<ISpeciesDataService>();

        public void Prepare(FriendChallengeProgressParams parameter)
        {
            _challenge = parameter.Participant.Challenge;
            _participant = parameter.Participant;
            _userId = parameter.UserId;
            // ToList fixes the sequence once, so the count and the per-catch loop in
            // UpdateProgress read the same items.
            _catches = parameter.Catches.ToList();
        }

        protected override async Task CatchSelected(TripPhotoItemViewModel vm)
        {
            // Tiles are built with the catch id, so the tapped tile's WaypointId finds its catch;
            // a catch without an id never matches, and its tile opens nothing.
            var selectedCastToViewDetail = _catches.FirstOrDefault(c => c.Id.HasValue && vm.WaypointId == c.Id.Value);
            if (string.IsNullOrWhiteSpace(selectedCastToViewDetail?.PhotoPath)) return;

            try
            {
                // The photo path is resolved against the friend's user id and tied to the view's
                // lifetime token; a cancellation lands in the empty catch, and a failed result
                // returns without opening a viewer.
                var imagePath = await _mediaService.GetOtherUserPhotoPath(selectedCastToViewDetail.PhotoPath, _userId, ViewDestroyedCancellationTokenSource.Token);
                if (imagePath.Failure) return;

                var param = new EditablePhotoBundle(imagePath.Payload, false, false);
                await ShowViewModelAsync<EditablePhotoViewModel, EditablePhotoBundle>(param);
            }
            catch (OperationCanceledException)
            {
            }
        }

        protected override void UpdateProgress(bool waitForLock = true)
        {
            try
            {
                TargetCatchCount = _challenge.TargetCatchCount;
                // The current count is the number of catches passed in, not a value read from the
                // participation.
                CurrentCatchCount = _catches.Count;

                ProgressBarColor = ChallengeProgressViewModel.GetProgressColor(_challenge, _participant);

                CountLabelText = $"{CurrentCatchCount} of {TargetCatchCount} Catches";

                // Example: 3 catches against a target of 5 gives 0.6, while 7 against 5 would give
                // 1.4 and is capped at 1.
                CompletionPercent = System.Math.Min(1, (double)CurrentCatchCount / TargetCatchCount);

                var waypoints = new List<TripPhotoItemViewModel>();

                foreach (var c in _catches)
                {
                    var hasPhoto = !string.IsNullOrWhiteSpace(c.PhotoPath);

                    var defaultIcon = Waypoint.WaypointIconForType(JalvoTro.Shared.WaypointType.Catch);

                    // Despite its name this holds the sub-species name shown on the tile, falling
                    // back to "Unknown Species" when the catch has no sub-species or the lookup
                    // fails.
                    var typeIcon = "Unknown Species";

                    if (c.SubSpeciesId.HasValue)
                    {
                        var getSpeciesResult = _speciesDataService.GetSubSpecies((int)c.SubSpeciesId);

                        if (getSpeciesResult.Success)
                        {
                            typeIcon = getSpeciesResult.Payload.Name;
                        }
                    }
                    var iconName = Waypoint.WaypointImageForType(JalvoTro.Shared.WaypointType.Catch);

                    // A catch with a photo streams its image through the media service as another
                    // user's photo; a catch without one shows the default catch icon and no
                    // overlay image.
                    if (hasPhoto)
                    {
                        waypoints.Add(new TripPhotoItemViewModel(c.Id.GetValueOrDefault(), _mediaService.GetPhotoStream(ImageUrlType.OtherUser, c.PhotoPath, _userId), iconName, typeIcon));
                    }
                    else
                    {
                        waypoints.Add(new TripPhotoItemViewModel(c.Id.GetValueOrDefault(), defaultIcon, null, typeIcon));
                    }
                }

                // The list is assigned only after every tile is built, so a cancellation during
                // the loop leaves the previous Waypoints in place.
                Waypoints = waypoints;
            }
            catch (OperationCanceledException)
            {
            }
        }
    }
}
