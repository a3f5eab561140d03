/*
 * Shows water data from a gage service: the gage name, streamflow, gage height and water
 * temperature. The value properties read the service on every get and show a dash when a value is
 * missing, and they raise no change notification. The view learns of new data through
 * WaterRefreshEvent instead. Initialize asks the service to update. While the view is visible, the
 * service's update event triggers the same refresh. The select command checks location permission,
 * asking for it if needed, then opens a gage selection screen and refreshes when a gage is
 * returned.
 */
using PelraRio.Common.Services.Device;
using PelraRio.Common.ServiceDefinition;
using PelraRio.Common.ServiceDefinition.Data;
using PelraRio.Common.ViewModels.FishMode.StartTrip;
using Microsoft.Extensions.DependencyInjection;
using MvvmCross;
using MvvmCross.Commands;
using Plugin.Permissions.Abstractions;
using System;
using System.Threading.Tasks;

namespace PelraRio.Common.ViewModels.FishMode.Toolkit
{
    public class WaterToolkitViewModel : ViewModelBase
    {
        private readonly IUsgsGageService _usgsGageService = Mvx.IoCProvider.Resolve<IUsgsGageService>();

        /// <summary>
        /// The placeholder is an en dash and is shown for any missing numeric value.
        /// </summary>
        private const string _defaultValue = "–";
        private const string _noWaterDataTitle = "No Water Data Available";
        private const string _noWaterSelectedTitle = "No Water Data Source Selected";
        private string _selectedGageName = string.Empty;

        public string Title
        {
            get { return "WATER"; }
        }

        public event EventHandler? WaterRefreshEvent;

        public string SelectedGageName
        {
            get { return _selectedGageName; }
            set
            {
                // Null, empty or whitespace names are replaced by the no-data title, so the label
                // is never blank after a set.
                _selectedGageName = string.IsNullOrWhiteSpace(value) ? _noWaterDataTitle : value;
                RaisePropertyChanged(nameof(SelectedGageName));
            }
        }


        public bool HasWaterData
        {
            get
            {
                return _usgsGageService.HasWaterData;
            }
        }

        public string WaterFlowTitle
        {
            get { return "Streamflow (cubic ft / sec)"; }
        }

        /// <summary>
        /// These getters raise no change notification, so a bound view sees new values only after
        /// WaterRefreshEvent.
        /// </summary>
        public string WaterFlowValue
        {
            get
            {
                var currentWaterFlow = _usgsGageService.CurrentWaterFlow;
                return currentWaterFlow.HasValue == true ? currentWaterFlow.ToString() : _defaultValue;
            }
        }

        public string WaterHeightTitle
        {
            get { return "Gage height, ft"; }
        }

        public string WaterHeightValue
        {
            get
            {
                var gageHeight = _usgsGageService.GageHeight;
                return gageHeight.HasValue == true ? gageHeight.ToString() : _defaultValue;
            }
        }

        public string WaterTempTitle
        {
            get { return "Water Temp. (deg F)"; }
        }

        public string WaterTempValue
        {
            get
            {
                var currentWaterTemp = _usgsGageService.CurrentWaterTemp;
                // Rounded to one decimal, so 54.36 shows as "54.4 ℉".
                return currentWaterTemp.HasValue == true ? $"{Math.Round(currentWaterTemp.Value, 1)} ℉" : _defaultValue;
            }
        }

        public override async Task Initialize()
        {
            await base.Initialize();
            // The ApiService from the base view model is handed to the gage service for the
            // update.
            await _usgsGageService.UpdateWaterData(ApiService);
        }

        public IMvxAsyncCommand SelectWaterGageCommand
        {
            get
            {
                return new MvxAsyncCommand(async () =>
                {
                    // When permission is already granted, the selection screen opens directly.
                    // Otherwise the user is shown why location is needed. Permission is requested
                    // only if they accept, and the selection opens only if the request comes back
                    // Granted. Every other path shows the location message.
                    var permissionGranted = await PermissionsHelper.PermissionIsGranted(Permission.Location);
                    if (permissionGranted == true)
                    {
                        await CheckViewModelForResultAndInvokeWaterRefresh();
                    }
                    else
                    {
                        var tellUserWhy = await InformUserWhyWeNeedBackgroundLocationAccess();
                        if (tellUserWhy == true)
                        {
                            var alwaysInUseLocationPermissionStatus = await PermissionsHelper.CheckOrRequest(Permission.Location);
                            if (alwaysInUseLocationPermissionStatus != PermissionStatus.Granted)
                            {
                                InvokeShowMessage("Location Unknown", "Zaldevan needs access to your location to find weather in your area.");
                            }
                            else
                            {
                                await CheckViewModelForResultAndInvokeWaterRefresh();
                            }
                        }
                        else
                        {
                            InvokeShowMessage("Location Unknown", "Zaldevan needs access to your location to find weather in your area.");
                        }
                    }
                });
            }
        }

        private async Task CheckViewModelForResultAndInvokeWaterRefresh()
        {
            // A null result, such as when the selection is dismissed, leaves the panel unchanged.
            var result = await this.ShowViewModelForResult<NearestWaterSelectionViewModel, WaterGageData>();
            if (result != null)
            {
                InvokeWaterRefresh();
            }
        }

        public override void ViewAppearing()
        {
            base.ViewAppearing();
            // The handler is added here and removed in ViewDisappearing, so updates refresh the
            // panel only while it is visible. Appearing twice without disappearing in between
            // would attach it twice.
            _usgsGageService.WaterDataUpdated += WaterDataUpdateEvent;

            // With no connection the no-data title is shown even if the service still holds
            // earlier data.
            if (Plugin.Connectivity.CrossConnectivity.Current.IsConnected == false)
            {
                SelectedGageName = _noWaterDataTitle;
            }
            else if (_usgsGageService.HasWaterData)
            {
                InvokeWaterRefresh();
            }
            else
            {
                SelectedGageName = _noWaterDataTitle;
            }
        }

        public override void ViewDisappearing()
        {
            base.ViewDisappearing();
            _usgsGageService.WaterDataUpdated -= WaterDataUpdateEvent;
        }

        private void WaterDataUpdateEvent(object? sender, EventArgs e)
        {
            InvokeWaterRefresh();
        }

        private void InvokeWaterRefresh()
        {
            SelectedGageName = _usgsGageService.CurrentGageName;
            // The event is raised with a null sender and null arguments. Handlers re-read the
            // value properties from this view model.
            WaterRefreshEvent?.Invoke(null, null);
        }

    }
}
