/*
 * Builds the statistics shown on a profile's Stats tab: trip and catch totals, monthly histories,
 * a breakdown of catches by lure category, and the most successful lure and rig. Prepare stores
 * the navigation parameters, including the profile model. LoadLocalUserData computes the figures
 * from the local trip, waypoint, species, lure and rig data services. LoadOtherUserData copies
 * them from the stored profile model, so Prepare must run before it. Both loaders finish by
 * replacing the public view model and the friend view model, and HasData and the empty-state view
 * models read from those results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using JalvoTro.Web.Api.Models.Profile;
using PelraRio.Common.Attributes;
using PelraRio.Common.Services;
using PelraRio.Common.Services.Data.Gear;
using PelraRio.Common.Services.Data.Gear.UserGear;
using PelraRio.Common.Services.Media;
using PelraRio.Common.ViewModels.AnglrVision;
using PelraRio.Domain;
using JalvoTro.Shared;
using JalvoTro.Shared.Enums;
using MvvmCross.Commands;
using MvvmCross.ViewModels;

#pragma warning disable 4014

namespace PelraRio.Common.ViewModels.Profile.Stats
{
    public class LogbookStatisticsViewModel : BaseProfileChildViewModel, IMvxViewModel<LogbookStatisticsViewModel.Params>
    {
		/// <summary>
		/// Adds the profile model from the API to the base navigation parameters so that Prepare
		/// can keep it for LoadOtherUserData.
		/// </summary>
		public class Params : BaseProfileChildViewModel.Params
		{
			public PublicProfileModel PublicProfileModel { get; }

			public Params(Guid userId, bool isSelf, bool isFriend, string displayName, PublicProfileModel publicProfileModel) : base(userId, isSelf, isFriend, displayName)
			{
				PublicProfileModel = publicProfileModel;
			}
		}

        public string Title => "Stats";

        private readonly UserLureDataService _userLureDataService;
        private readonly UserRigDataService _userRigDataService;
        private readonly LureCategoryDataService _lureCategoryDataService;
        protected MediaService MediaService;
        /// <summary>
        /// Set only in Prepare and null until then; LoadOtherUserData reads it without a null
        /// check.
        /// </summary>
        private PublicProfileModel _profileModelFromApi { get; set; }
		/// <summary>
		/// The cast gives null when the stored model is not a FriendProfileModel; LoadOtherUserData
		/// dereferences it only when IsFriend is true.
		/// </summary>
		private FriendProfileModel _friendProfileModelFromApi => _profileModelFromApi as FriendProfileModel;

		/// <summary>
		/// Each read of this property creates a new command instance.
		/// </summary>
		public IMvxAsyncCommand BackTrackCommand => new MvxAsyncCommand(ShowViewModelAsync<AnglrVisionIntroViewModel>);

        protected override bool HasData
        {
            // Before any load this reads the instance created by the field initializer; after a
            // load it reads whichever loader last replaced it.
            get { return PublicLogbookStatisticsViewModel.Trips > 0 || PublicLogbookStatisticsViewModel.Catches > 0; }
        }

        public bool ShowPrivateStats
        {
            get { return IsFriend || IsSelf; }
        }

        /// <summary>
        /// Empty state for the user's own profile; its button runs BackTrackCommand. A new instance
        /// is built on each read.
        /// </summary>
        protected override EmptyProfileStateViewModel MyEmptyStateViewModel
        {
            get
            {
                return new EmptyProfileStateViewModel
                {
                    Icon = "backward",
                    IconIsFontAsset = true,
                    ButtonText = "BackTrak™",
                    CallToActionCommand = BackTrackCommand,
                    Title = "Hey " + DisplayName + "!",
                    IntroText = "Welcome to your profile!",
                    Content = "Before you hit the water, build your profile up by running Anglr BackTrak™ to record any catches you may have in your photo gallery"
                };
            }
        }

        protected override EmptyProfileStateViewModel OtherEmptyStateViewModel
        {
            get { return new EmptyProfileStateViewModel { Icon = "empty-set", IntroText = "Uh Oh!", Content = DisplayName + " hasn't logged any trips or catches yet." }; }
        }

        /// <summary>
        /// False only while no friend view model is set; LoadOtherUserData leaves it null for users
        /// who are not friends.
        /// </summary>
        public bool ShowFriendLogbookStatistics
        {
            get { return FriendLogbookStatisticsViewModel != null; }
        }

        private PublicLogbookStatisticsViewModel _publicLogbookStatisticsViewModel = new PublicLogbookStatisticsViewModel();
        public PublicLogbookStatisticsViewModel PublicLogbookStatisticsViewModel
        {
            get => _publicLogbookStatisticsViewModel;
            set
            {
                SetProperty(ref _publicLogbookStatisticsViewModel, value);
                // The explicit raise notifies the view again even when SetProperty saw the same
                // instance and raised nothing.
                RaisePropertyChanged(() => PublicLogbookStatisticsViewModel);
            }
        }

        private FriendLogbookStatisticsViewModel _friendLogbookStatisticsViewModel;
        public FriendLogbookStatisticsViewModel FriendLogbookStatisticsViewModel
        {
            get => _friendLogbookStatisticsViewModel;
            set
            {
                SetProperty(ref _friendLogbookStatisticsViewModel, value);
                // ShowFriendLogbookStatistics is derived from this field, so it needs its own
                // notification.
                RaisePropertyChanged(() => ShowFriendLogbookStatistics);
            }
        }

        public LogbookStatisticsViewModel(LureCategoryDataService lureCategoryDataService, UserLureDataService userLureDataService, UserRigDataService userRigDataService, MediaService mediaService)
        {
            _lureCategoryDataService = lureCategoryDataService;
            _userLureDataService = userLureDataService;
            _userRigDataService = userRigDataService;
            MediaService = mediaService;
        }

        /// <summary>
        /// Runs synchronously and returns a completed task. Any failed service result is thrown and
        /// caught below, so nothing is assigned and both view models keep their earlier values.
        /// </summary>
        protected override Task LoadLocalUserData()
        {
            try
            {
                var getTripsPerMonthResult = TripDataService.GetTripCountForLastTwelveMonths();
                if (!getTripsPerMonthResult.Success) throw new Exception(getTripsPerMonthResult.FailureMessage);

                var getTripsResult = TripDataService.GetTripCount();
                if (!getTripsResult.Success) throw new Exception(getTripsResult.FailureMessage);

                var getCatchesResult = WaypointDataService.GetCatchCount();
                if (!getCatchesResult.Success) throw new Exception(getCatchesResult.FailureMessage);

                var getCatchesPerMonthResult = WaypointDataService.GetCatchCountForLastTwelveMonths();
                if (!getCatchesPerMonthResult.Success) throw new Exception(getCatchesPerMonthResult.FailureMessage);

                var userDistanceResult = TripDataService.GetAllTripsDistance();
                if (!userDistanceResult.Success) throw new Exception(userDistanceResult.FailureMessage);

                var speciesCountResult = SpeciesDataService.GetSpeciesCount();
                if (!speciesCountResult.Success) throw new Exception(speciesCountResult.FailureMessage);

                var getCatchWaypointResult = WaypointDataService.GetWaypointsByType(WaypointType.Catch);
                if (!getCatchWaypointResult.Success) throw new Exception(getCatchWaypointResult.FailureMessage);

                var topLureViewModel = new TopGearModel(true, MediaService, ActionSheetInteraction) { Title = "Top Lure", GearType = GearType.Lure };
                var lureBreakdownViewModels = new List<LureBreakdownViewModel>();
                // Only catch waypoints that carry a gear snapshot take part in the lure and rig
                // statistics; the array lets the queries below enumerate it more than once.
                var waypointsWithGearSnapshot = getCatchWaypointResult.Payload.Where(c => c.GearSnapshot != null).ToArray();

                // Deferred query over the array, evaluated again at each Any, Select, GroupBy and
                // Where below.
                var waypointsWithUserLures = waypointsWithGearSnapshot.Where(c => c.GearSnapshot.UserLureReference != null);

                if (waypointsWithUserLures.Any())
                {
                    // userLureIds keeps one entry per catch, duplicates included, so it can be
                    // used for counting; the distinct ids are used only for the fetch.
                    var userLureIds = waypointsWithUserLures.Select(c => c.GearSnapshot.UserLureReference.Id).ToArray();
                    var distinctUserLureIds = userLureIds.Distinct().ToArray();

                    var userLureResult = _userLureDataService.Get(distinctUserLureIds);
                    if (!userLureResult.Success) throw new Exception(userLureResult.FailureMessage);

                    var userLures = userLureResult.Payload;
                    // Starts every category found among the fetched lures at zero, so the += below
                    // never meets a missing key.
                    var catchCountByGearCategoryId = userLures.GroupBy(r => r.Lure.GearCategory.Id).ToDictionary(group => group.Key, group => 0);

                    var lureNameByGearCategoryId = new Dictionary<long, string>();
                    foreach (var userLureId in userLureIds)
                    {
                        // A catch whose lure was not returned by the data service is skipped and
                        // counts toward no category.
                        var ul = userLures.FirstOrDefault(u => u.Id == userLureId);
                        if (ul == null) continue;

                        // For example, three catches with lures in category X and one in category
                        // Y give X = 3 and Y = 1.
                        catchCountByGearCategoryId[ul.Lure.GearCategory.Id] += 1;
                        lureNameByGearCategoryId[ul.Lure.GearCategory.Id] = ul.Lure.GearCategory.Name;
                    }

                    // Cast to double so that the division below is not integer division.
                    var totalCatchesWithGearRecorded = (double)catchCountByGearCategoryId.Sum(kvp => kvp.Value);

                    var lureBreakdownTotal = 0.0;

                    // LINQ sorts are stable, so the second OrderBy sorts by catch count in
                    // descending order and keeps the name order for ties. For example, A:2, C:2,
                    // B:5 gives B, A, C.
                    foreach (var catchesByGearCategoryId in catchCountByGearCategoryId.OrderBy(kvp => lureNameByGearCategoryId[kvp.Key]).OrderByDescending(kvp => kvp.Value))
                    {
                        // Rounded to two decimals: with X = 3 and Y = 1, the total is 4, and the
                        // entries are 0.75 and 0.25.
                        var percent = Math.Round(catchesByGearCategoryId.Value / totalCatchesWithGearRecorded, 2);
                        // The label comes from the first fetched lure whose gear family category
                        // id matches this key.
                        var gearCategory = userLures.First(l => l.GearFamily.GearCategory.Id == catchesByGearCategoryId.Key).GearFamily.GearCategory;
                        lureBreakdownViewModels.Add(new LureBreakdownViewModel { GearType = gearCategory.Name, Percentage = percent});
                        lureBreakdownTotal += percent;
                        // When a fifth entry arrives, entries four and five are merged into
                        // "Other" and the loop stops, so the list holds at most four entries.
                        // Other = 1 − (sum of five) + p4 + p5 = 1 − sum of the top three. For
                        // example, 0.4, 0.2 and 0.1 leave 0.3.
                        if (lureBreakdownViewModels.Count == 5)
                        {
                            // After the first Remove, index 3 holds the entry that was fifth.
                            var lastItem = lureBreakdownViewModels[3];
                            lureBreakdownViewModels.Remove(lastItem);
                            var lastLastItem = lureBreakdownViewModels[3];
                            lureBreakdownViewModels.Remove(lastLastItem);
                            lureBreakdownViewModels.Add(new LureBreakdownViewModel {GearType = "Other", Percentage = 1 - lureBreakdownTotal + lastLastItem.Percentage + lastItem.Percentage});
                            break;
                        }
                    }

                    // Counts catches per user lure, sorted by count in descending order. The
                    // ordered query is evaluated again at each First call.
                    var topUserLureIdByCatchCount = waypointsWithUserLures.GroupBy(c => c.GearSnapshot.UserLureReference.Id).ToDictionary(g => g.Key, g => g.Count()).OrderByDescending(g => g.Value);
                    var bestUserLureId = topUserLureIdByCatchCount.First().Key;
                    // If the best lure is not among the fetched lures, the top lure model keeps
                    // only its title and gear type.
                    if (userLures.Any())
                    {
                        var ul = userLures.FirstOrDefault(ul => ul.Id == bestUserLureId);
                        if (ul != null)
                        {

                            topLureViewModel.RecordId = bestUserLureId;
                            topLureViewModel.GearType = GearType.Lure;
                            topLureViewModel.CatchCount = topUserLureIdByCatchCount.First().Value;
                            // Counts distinct trips among the catches made with the best lure;
                            // catches without a trip id are ignored.
                            topLureViewModel.TripCount = waypointsWithUserLures.Where(c => c.TripId.HasValue && c.GearSnapshot.UserLureReference.Id == bestUserLureId).Select(c => c.TripId.Value).Distinct().Count();
                            topLureViewModel.GearName = ul.GetDisplayName(true, true);

                            var (imageUrl, isUserImage) = ul.GetPreferredDisplayImage();
                            // The user id is passed only when the preferred image is the user's
                            // own; otherwise null is passed.
                            topLureViewModel.SetImage(imageUrl, isUserImage ? UserId.ToString() : null);

                        }
                    }
                }

                // Unlike the lure model, this one gets no Title.
                var topRigViewModel = new TopGearModel(true, MediaService, ActionSheetInteraction);
                var waypointsWithUserRigs = waypointsWithGearSnapshot.Where(c => c.GearSnapshot.UserRigReference != null);
                if (waypointsWithUserRigs.Any())
                {
                    var topUserRigIdByCatchCount = waypointsWithUserRigs.GroupBy(c => c.GearSnapshot.UserRigReference.Id).ToDictionary(g => g.Key, g => g.Count()).OrderByDescending(g => g.Value);
                    var bestUserRigId = topUserRigIdByCatchCount.First().Key;
                    // Only the best rig is fetched. A failed fetch is not thrown and leaves the
                    // rig model unfilled.
                    var userRigResult = _userRigDataService.Get(bestUserRigId);
                    if (userRigResult.Success)
                    {
                        var ur = userRigResult.Payload;

                        topRigViewModel.RecordId = ur.Id.Value;
                        topRigViewModel.GearType = GearType.Rig;
                        topRigViewModel.CatchCount = topUserRigIdByCatchCount.First().Value;
                        topRigViewModel.TripCount = waypointsWithUserRigs.Where(c => c.TripId.HasValue && c.GearSnapshot.UserRigReference.Id == bestUserRigId).Select(c => c.TripId.Value).Distinct().Count();
                        topRigViewModel.GearName = ur.GetDisplayName(false);

                        var (imageUrl, isUserImage) = ur.GetPreferredDisplayImage();
                        topRigViewModel.SetImage(imageUrl, isUserImage ? UserId.ToString() : null);
                    }
                }

                // Assigning through the property raises change notifications. The trip history
                // payload feeds two separate MonthlyHistoryViewModel instances, one for the
                // profile and one for the stats view.
                PublicLogbookStatisticsViewModel = new PublicLogbookStatisticsViewModel
                {
                    RecentTripsByMonthForProfile = new MonthlyHistoryViewModel("Trip History", getTripsPerMonthResult.Payload, ActionSheetInteraction),
                    RecentTripsByMonthForStats = new MonthlyHistoryViewModel("Trip History", getTripsPerMonthResult.Payload, ActionSheetInteraction),
                    RecentCatchesByMonth = new MonthlyHistoryViewModel("Catch History", getCatchesPerMonthResult.Payload, ActionSheetInteraction),
                    Trips = getTripsResult.Payload,
                    Catches = getCatchesResult.Payload,
                    DistanceMiles = userDistanceResult.Payload,
                    SpeciesCount = speciesCountResult.Payload,
                };

                // After a successful load the local user always gets a friend view model, so
                // ShowFriendLogbookStatistics becomes true. Here the constructor receives true,
                // while LoadOtherUserData passes false.
                FriendLogbookStatisticsViewModel = new FriendLogbookStatisticsViewModel(true, ActionSheetInteraction)
                {
                    Trips = getTripsResult.Payload,
                    Catches = getCatchesResult.Payload,
                    LureBreakdown = lureBreakdownViewModels.ToArray(),
                    MostSuccessfulUserRig = topRigViewModel,
                    MostSuccessfulUserGear = topLureViewModel
                };
            }
            catch (OperationCanceledException) { }
            catch (Exception e)
            {
                // Only general exceptions reach this log call; an OperationCanceledException is
                // caught above and dropped without a record.
                LoggingService.LogException(e, "Error loading statistics for local user");
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Reads only the profile model stored by Prepare. There is no try/catch, so a missing part
        /// of that model throws to the caller.
        /// </summary>
        protected override Task LoadOtherUserData()
        {
            var lureBreakdownViewModels = new List<LureBreakdownViewModel>();
            var topUserRigViewModel = new TopGearModel(false, MediaService, ActionSheetInteraction);
            var topUserLureViewModel = new TopGearModel(false, MediaService, ActionSheetInteraction) { Title = "Top Lure", GearType = GearType.Lure };

            // Stays null for users who are not friends, and that null hides the friend section
            // when it is assigned at the end.
            FriendLogbookStatisticsViewModel flsvm = null;
            if (IsFriend)
            {
                // When the stored model is not a FriendProfileModel, this dereference throws.
                var friendLogbookStatistics = _friendProfileModelFromApi.FriendLogbookStatistics;


				// A null or empty breakdown skips the category lookup and leaves the breakdown
				// list empty.
				if (friendLogbookStatistics.LureBreakdown?.Any() ?? false)
				{
					// The breakdown is built only when the local category fetch succeeds. The
					// percentages are copied as received, with no regrouping into "Other".
					var catResult = _lureCategoryDataService.GetAllNotDeleted();
					if (catResult.Success)
					{
						var cats = catResult.Payload;
						foreach (var lureBreakdown in friendLogbookStatistics.LureBreakdown)
						{
							var catName = "Other";
							if (lureBreakdown.GearCategoryId.HasValue)
							{
								// An id with no matching non-deleted local category keeps the
								// "Other" label.
								var cat = cats.FirstOrDefault(lc => lc.Id == lureBreakdown.GearCategoryId.Value);
								if (cat != null) catName = cat.Name;
							}
							lureBreakdownViewModels.Add(new LureBreakdownViewModel { GearType = catName, Percentage = lureBreakdown.Percentage });
						}
					}
				}

                // When no rig is reported, the rig model keeps its defaults. Unlike the local
                // path, RecordId and GearType are never set here.
                if (friendLogbookStatistics.MostSuccessfulUserRig != null)
                {
	                var ur = friendLogbookStatistics.MostSuccessfulUserRig;
	                topUserRigViewModel.CatchCount = ur.Catches;
					topUserRigViewModel.TripCount = ur.Trips;
                    topUserRigViewModel.GearName = ur.GearName;

                    // Passes the user id only for a user's own image, in the same way as the local
                    // path.
                    topUserRigViewModel.SetImage(ur.ImageUrl, ur.IsUserImage ? UserId.ToString() : null);
				}
	            
				if (friendLogbookStatistics.MostSuccessfulUserGear != null)
                {
	                var ul = friendLogbookStatistics.MostSuccessfulUserGear;
                    topUserLureViewModel.CatchCount = ul.Catches;
					topUserLureViewModel.TripCount = ul.Trips;
					topUserLureViewModel.GearName = ul.GearName;

					topUserLureViewModel.SetImage(ul.ImageUrl, ul.IsUserImage ? UserId.ToString() : null);
				}

                // Totals come from the profile's Statistics, not from FriendLogbookStatistics.
                flsvm = new FriendLogbookStatisticsViewModel(false, ActionSheetInteraction)
                {
                    Catches = _profileModelFromApi.Statistics.Catches,
                    Trips = _profileModelFromApi.Statistics.Trips,
                    LureBreakdown = lureBreakdownViewModels.ToArray(),
                    MostSuccessfulUserRig = topUserRigViewModel,
                    MostSuccessfulUserGear = topUserLureViewModel
                };
            }

            // Public statistics are built for every viewed user, friend or not.
            PublicLogbookStatisticsViewModel = new PublicLogbookStatisticsViewModel
            {
                RecentTripsByMonthForProfile = new MonthlyHistoryViewModel("Trip History", _profileModelFromApi.LogbookStatistics.RecentTripsByMonth, ActionSheetInteraction),
                RecentTripsByMonthForStats = new MonthlyHistoryViewModel("Trip History", _profileModelFromApi.LogbookStatistics.RecentTripsByMonth, ActionSheetInteraction),
                RecentCatchesByMonth = new MonthlyHistoryViewModel("Catch History", _profileModelFromApi.LogbookStatistics.RecentCatchesByMonth, ActionSheetInteraction),
                Catches = _profileModelFromApi.Statistics.Catches,
                Trips = _profileModelFromApi.Statistics.Trips,
                DistanceMiles = _profileModelFromApi.LogbookStatistics.DistanceMiles,
                SpeciesCount = _profileModelFromApi.LogbookStatistics.SpeciesCount,
            };

            // Assigned after the public stats. A null value clears the friend section, and the
            // setter raises ShowFriendLogbookStatistics.
            FriendLogbookStatisticsViewModel = flsvm;
            return Task.CompletedTask;
        }

        /// <summary>
        /// Calls the base Prepare and then keeps the profile model for LoadOtherUserData.
        /// </summary>
        public void Prepare(Params parameter)
        {
            base.Prepare(parameter);
            _profileModelFromApi = parameter.PublicProfileModel;
		}
    }
}
