/*
 * Lists water gages near the device's last observed position and returns the one the user picks.
 * LoadWaterData searches for sites by latitude and longitude, works out each site's distance, and
 * keeps those within 10 miles, nearest first. When there is nothing to show, it returns a single
 * placeholder item whose StationName holds a message. GetWaterSourceString turns an item into a
 * title-cased name plus its distance in miles. GageSelectedCommand records the chosen gage,
 * fetches its current water data and closes with the gage as the result, while CloseAsync closes
 * with null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using JalvoTro.Web.Api.Models.Water;
using PelraRio.Common.Managers;
using PelraRio.Common.ServiceDefinition;
using PelraRio.Common.ServiceDefinition.Data;
using PelraRio.OldModels;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation.EventArguments;
using MvvmCross.Plugin.Location;
using MvvmCross.ViewModels;

namespace PelraRio.Common.ViewModels.FishMode.StartTrip
{
    public class NearestWaterSelectionViewModel : ViewModelBase, IMvxViewModelResult<WaterGageData>
    {
        public const string NoLocationText = "Could not find your location";
        public const string CheckMark = "check";
        public const string NoGagesFound = "No water gages found!";
        private readonly ILocationService _locationService = Mvx.IoCProvider.Resolve<ILocationService>();
        public string Title { get; } = "Select Water";
        public IUsgsGageService UsgsGageService { get; } = Mvx.IoCProvider.Resolve<IUsgsGageService>();
        /// <summary>
        /// Set from outside; ViewDestroy cancels it if it is still pending when the view finishes.
        /// </summary>
        public TaskCompletionSource<object> CloseCompletionSource { get; set; }

        /// <summary>
        /// Used only for the site search in LoadWaterData.
        /// </summary>
        private readonly DataManager localDm = new DataManager();

        public IMvxAsyncCommand<WaterGageData> GageSelectedCommand
        {
            get
            {
                // Each read of the property builds a new command instance.
                return new MvxAsyncCommand<WaterGageData>(async selectedGage =>
                {
                    // The gage is recorded before the network call, so it stays set even if the
                    // fetch fails or is canceled.
                    UsgsGageService.SetGage(selectedGage.SiteNum, selectedGage.StationName);

                    try
                    {
                        InvokeShowProgress("Loading", "getting data for " + selectedGage.StationName);
                        var waterResult = await ApiService.GetCurrentWaterData(selectedGage.SiteNum, ViewDestroyedCancellationTokenSource.Token);

                        // Only Success is read. On failure the water data is not updated, but the
                        // view still closes with the selected gage.
                        if (waterResult.Success)
                        {
                            await UsgsGageService.UpdateWaterData(ApiService);
                        }
                        // Hidden before navigating; the finally block hides it again, which also
                        // covers cancellation and any exception that passes out of the command.
                        InvokeHideProgress();

                        await NavigationService.Close(this, selectedGage);
                    }
                    catch (OperationCanceledException)
                    {
                        // A cancellation, such as the view being destroyed, ends the command
                        // without closing.
                        return;
                    }
                    finally
                    {
                        InvokeHideProgress();
                    }
                });
            }
        }

        public async Task<List<ClientWaterDataSearchModel>> LoadWaterData()
        {
            try
            {
                InvokeShowProgress("Please Wait", "Fetching nearby water sources.");
                
                LocationService.Start("loading water gages");

                var currentLocation = _locationService.LastObservedLocation;

                // No observed position yet: the caller gets the shared _noData item with
                // NoLocationText.
                if (currentLocation == null)
                {
                    return new List<ClientWaterDataSearchModel>() { _noData };
                }
                var usgsDataResult = await localDm.USGSSiteSearch(
                    currentLocation.Coordinates.Latitude.ToString(System.Globalization.CultureInfo.InvariantCulture),
                    currentLocation.Coordinates.Longitude.ToString(System.Globalization.CultureInfo.InvariantCulture),
                    ViewDestroyedCancellationTokenSource.Token);

                // The != true test treats a failed request, a null payload, a null list and an
                // empty list the same way.
                if (usgsDataResult.Failure || usgsDataResult.Payload?.USGSSites?.Any() != true)
                {
                    var noData = new ClientWaterDataSearchModel() { StationName = NoGagesFound };
                    return new List<ClientWaterDataSearchModel>() { noData };
                }

                var allGages = usgsDataResult.Payload.USGSSites;
                foreach (var site in allGages)
                {
                    // Both coordinates are read with .Value, so a site missing either one throws,
                    // and the general catch returns the _noData item.
                    var location = new MvxCoordinates
                    {
                        Latitude = (double)site.Latitude.Value,
                        Longitude = (double)site.Longitude.Value
                    };
                    site.Distance = (decimal)currentLocation.Coordinates.DistanceTo(location);
                }

                // 0.000621371 converts meters to miles, and the value is rounded to one decimal
                // place before the comparison. For example, 16,000 m gives 9.94, rounded to 9.9,
                // and is kept; 16,100 m gives 10.0 and is kept; 16,200 m gives 10.07, rounded to
                // 10.1, and is dropped.
                var sortedGages = allGages.Where(site => site.Distance.HasValue && Math.Round(site.Distance.Value * 0.000621371m, 1) <= 10).OrderBy(site => site.Distance);

                var nearbyGages = sortedGages.ToList();
                // Sites were found, but none lie within 10 miles.
                if (!nearbyGages.Any())
                {
                    return new List<ClientWaterDataSearchModel>() { new ClientWaterDataSearchModel() { StationName = NoGagesFound } };
                }

                return nearbyGages;
            }
            catch (OperationCanceledException)
            {
                // Cancellation and any other exception both return the no-location item, so the
                // user sees that message whatever the cause.
                return new List<ClientWaterDataSearchModel>() { _noData };
            }
            catch (Exception e)
            {
                LoggingService.LogException(e, "Failed to load water data");
                return new List<ClientWaterDataSearchModel>() { _noData };
            }
            finally
            {
                // Runs on every exit, including the early returns above.
                InvokeHideProgress();
            }
        }

        /// <summary>
        /// A single static instance, returned from several paths and shared by every instance of
        /// this view model.
        /// </summary>
        private static readonly ClientWaterDataSearchModel _noData = new ClientWaterDataSearchModel
        {
            StationName = NoLocationText
        };

        

        public string GetWaterSourceString(ClientWaterDataSearchModel itemToString)
        {
            StringBuilder bob = new StringBuilder();
            // Lowercased first because ToTitleCase leaves all-caps words unchanged; for example,
            // "BIG CREEK NEAR TOWN" becomes "Big Creek Near Town".
            bob.Append(Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(itemToString.StationName.ToLower()));

            // Placeholder items have no SiteNum, so they show only their message; a missing
            // distance prints as "0 mi".
            if (itemToString.SiteNum != null)
            {
                bob.Append(" (" + (itemToString.Distance.HasValue ? Math.Round(itemToString.Distance.Value * 0.000621371m, 1).ToString() : "0") + " mi)");
            }

            return bob.ToString();
        }

        public override void ViewDestroy(bool viewFinishing = true)
        {
            if (viewFinishing
                && CloseCompletionSource != null
                && !CloseCompletionSource.Task.IsCompleted
                && !CloseCompletionSource.Task.IsFaulted)
            {
                CloseCompletionSource?.TrySetCanceled();
            }

            base.ViewDestroy(viewFinishing);
        }

        protected override Task CloseAsync()
        {
            // Backing out of the view gives the caller a null WaterGageData.
            return NavigationService.Close(this,(WaterGageData) null);
        }
    }

    /// <summary>
    /// The result handed back on close: the station name, a display name and the site number.
    /// </summary>
    public class WaterGageData
    {
        public string StationName { get; set; }
        public string NameToDisplay { get; set; }
        public string SiteNum { get; set; }
    }
}
