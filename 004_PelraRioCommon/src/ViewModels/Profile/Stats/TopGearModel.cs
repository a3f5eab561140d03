/*
 * Backs a stats card for a user's best-performing gear, either a rod combo (the default Rig type)
 * or a lure. It shows the gear name, image, and trip and catch counts. While GearName is blank,
 * HasTopGear is false and EmptyStateStatsViewModel supplies a message worded for the owner or for
 * a visitor. SetImage fetches the image from the user's own media or from another user's photo
 * path. ViewGearCommand opens the lure or rig details screen for RecordId.
 */
using JalvoTro.Shared.Enums;
using PelraRio.Common.Models.Interaction;
using PelraRio.Common.Models.Navigation.Bundles;
using PelraRio.Common.Services.Media;
using PelraRio.Common.ViewModels.Gear.Details;
using PelraRio.Common.ViewModels.Profile.Stats;
using PelraRio.Domain.UserGear;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using System;
using System.Threading.Tasks;

namespace PelraRio.Common.ViewModels.Profile.Stats
{
    public class TopGearModel : ViewModelBase
    {
        private readonly MediaService _mediaService;
        private string _gearName;
        private string _imageUrl;

        /// <summary>
        /// A new instance is built on each read, carrying the current Title and NoGearLabel.
        /// </summary>
        public EmptyStateStatsViewModel EmptyStateStatsViewModel
        {
            get => new EmptyStateStatsViewModel
            {
                Title = Title,
                Message = NoGearLabel,
                ActionSheetInteraction = _actionSheetInteraction
            };
        }
        public MvxAsyncCommand ViewGearCommand => new MvxAsyncCommand(ViewGear);
        public string Title { get; set; } = "Top Rod Combo";
        public GearType GearType { get; set; } = GearType.Rig;
        public string GearName
        {
            get => _gearName;
            set
            {
                // HasTopGear is derived from GearName, so its change is raised here as well.
                SetProperty(ref _gearName, value); 
                this.RaisePropertyChanged(nameof(HasTopGear));
            }
        }
        public string ImageUrl
        {
            get => _imageUrl;
            set => SetProperty(ref _imageUrl, value);
        }
        /// <summary>
        /// For example, TripCount 1 and CatchCount 4 give "1 Trip  •  4 Catches".
        /// </summary>
        public string Statslabel => $"{TripCount} Trip{(TripCount == 1 ? "" : "s")}  •  {CatchCount} Catch{(CatchCount == 1 ? "" : "es")}";
        public string NoGearLabel
        {
            get
            {
                if (IsSelf)
                {
                    // The owner with a lure sees "Start logging your gear to see which lure
                    // performs the best". A visitor with a rig sees "No rod combo has been
                    // logged".
                    var which = GearType == GearType.Lure ? "which" : "what";
                    return $"Start logging your gear to see {which} {GearLabel} performs the best";
                }
                else
                    return $"No {GearLabel} has been logged";
            }
        }

        /// <summary>
        /// Any gear type other than Lure is labelled "rod combo".
        /// </summary>
        private string GearLabel => GearType == GearType.Lure ? "lure" : "rod combo";
        public int TripCount { get; set; }
        public int CatchCount { get; set; }
        public int? RecordId { get; set; }
        public bool HasTopGear => !String.IsNullOrWhiteSpace(GearName);
        bool IsSelf { get; }

        public TopGearModel(bool isSelf,
                            MediaService mediaService,
                            MvxInteraction<ActionSheetAction> actionSheetInteraction)
        {
            IsSelf = isSelf;
            _mediaService = mediaService;
            _actionSheetInteraction = actionSheetInteraction;
        }

        public async Task SetImage(string imageUrl,
                                   string userId,
                                   System.Threading.CancellationToken cancelToken = default)
        {
            // A blank imageUrl leaves ImageUrl unchanged. A blank userId means the image is the
            // current user's own media.
            if (string.IsNullOrWhiteSpace(imageUrl))
                return;
            if (string.IsNullOrWhiteSpace(userId))
            {
                var profilePhotoResult = await _mediaService.GetAnglrPhotoData(imageUrl, ZaldevanMediaType.Image, cancelToken);
                if (profilePhotoResult.Success)
                {
                    // On success, the path is built from the local data folder and the image name.
                    // On failure, ImageUrl keeps its earlier value.
                    ImageUrl = FileManager.GetAnglrDataPath() + "/" + imageUrl;
                }
            }
            else
            {
                var profilePhotoPathResult = await _mediaService.GetOtherUserPhotoPath(imageUrl, userId, cancelToken);
                if (profilePhotoPathResult.Success)
                {
                    // For another user, the service's returned path is used as is.
                    ImageUrl = profilePhotoPathResult.Payload;

                }
            }
        }

        async Task ViewGear()
        {
            // Does nothing without a RecordId or a gear name. Otherwise it opens lure details for
            // Lure and rig details for any other type, and discards the returned result.
            if (!RecordId.HasValue)
                return;
            if(HasTopGear)
            {
                if(GearType == GearType.Lure)
                {
                    await this.ShowViewModelForResult<LureDetailsViewModel, GearDetailsBundle, Models.Navigation.Results.GearDetailsResult<UserLure>>(new GearDetailsBundle(RecordId.Value, true, true));
                }
                else
                {
                    await this.ShowViewModelForResult<RigDetailsViewModel, GearDetailsBundle, Models.Navigation.Results.GearDetailsResult<UserRig>>(new GearDetailsBundle(RecordId.Value, true, true));
                }
            }
        }
    }
}
