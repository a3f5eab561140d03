/*
 * Shows a menu of three toolkit entries and closes itself with the type of the screen to open
 * next, leaving the caller to navigate there. While a trip is running and the view is visible, a
 * one-second timer refreshes the stats header from the trip. The timer starts in ViewAppeared and
 * stops in ViewDisappeared. CloseAsync returns a null result. When a finishing view is destroyed
 * while its completion source is still pending, that completion source is cancelled.
 */
using PelraRio.Common.ServiceDefinition;
using PelraRio.Common.ServiceDefinition.Devices;
using PelraRio.Common.ViewModels.FishMode.Toolkit;
using PelraRio.Common.ViewModels.FishMode.Toolkit.StatsHeader;
using PelraRio.Common.Services.Trips;
using PelraRio.Common.Models.Navigation.Results;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using System.Collections.Generic;
using System.Threading.Tasks;
using PelraRio.Common.Extensions;
using MvvmCross.Plugin.Messenger;
using PelraRio.Common.Services.Ralvitor;
using System;
using DevicesViewModel = PelraRio.Common.ViewModels.FishMode.Toolkit.DevicesViewModel;
using System.Drawing;
using Plugin.Permissions.Abstractions;
using PelraRio.Common.Services.Device;

namespace PelraRio.Common.ViewModels.FishMode
{
    public class ToolkitViewModel : ViewModelBase, IMvxViewModelResult<ToolkitResult>
    {
		#region Strings

		const string WaterText = "Water";
		const string WeatherText = "Weather";
		const string Devices = "Devices";

		#endregion
		private readonly IDevicesService _devicesService;
		private readonly TripService _tripService;
		public TaskCompletionSource<object> CloseCompletionSource { get; set; }

		public StatsHeaderViewModel StatsHeaderViewModel { get; }
		public bool ShowStatistics => _tripService.TripRunning;

		/// <summary>
		/// The interval is set in the constructor. The timer runs only from a ViewAppeared that
		/// finds a trip running until the next ViewDisappeared.
		/// </summary>
		private readonly System.Timers.Timer _updateStatsTimer = new System.Timers.Timer();
		public ToolkitViewModel(TripService tripService,
			ILocationService locationService,
			IDevicesService devicesService,
			IMvxMessenger messenger,
			IRalvitorService ralvitorService
			)
		{
			_tripService = tripService ?? throw new ArgumentNullException(nameof(tripService));
			_devicesService = devicesService ?? throw new ArgumentNullException(nameof(devicesService));
			locationService = locationService ?? throw new ArgumentNullException(nameof(locationService));

			// The header gets its own services, and it reads the trip only through UpdateFromTrip.
			StatsHeaderViewModel = new StatsHeaderViewModel(locationService, devicesService, messenger, ralvitorService);
			_updateStatsTimer.Elapsed += TimerElapsed;
			_updateStatsTimer.Interval = TimeSpan.FromSeconds(1).TotalMilliseconds;
		}

		public override void ViewAppeared()
		{
			base.ViewAppeared();
			// Refreshing here shows current values at once instead of after the first one-second
			// tick.
			if (_tripService.TripRunning)
			{
				StatsHeaderViewModel.UpdateFromTrip();
				_updateStatsTimer.Start();
			}
		}

		public override void ViewDisappeared()
		{
			base.ViewDisappeared();
			_updateStatsTimer.Stop();
		}

		//closing without a results means the cancel button.
		public override void ViewDestroy(bool viewFinishing = true)
		{
			// These checks stop a completion source that already holds a result or an error from
			// being cancelled. A destroy that is not finishing leaves the completion source alone.
			if (viewFinishing && CloseCompletionSource != null && !CloseCompletionSource.Task.IsCompleted && !CloseCompletionSource.Task.IsFaulted)
			{
				CloseCompletionSource?.TrySetCanceled();
			}

			base.ViewDestroy(viewFinishing);
		}

		/// <summary>
		/// The list is rebuilt on every read, so the colour of the Devices item reflects the
		/// connection state at that moment, and every read creates fresh commands.
		/// </summary>
		public List<ToolkitItem> ToolkitItems => new List<ToolkitItem>()
		{
			new ToolkitItem { Name = WaterText, FontAwesomeIconCode = '\uf043', Command = new MvxAsyncCommand(OnWaterSelected) },
			new ToolkitItem { Name = WeatherText, FontAwesomeIconCode = '\uf0c2', Command = new MvxAsyncCommand(OnWeatherSelected) },
			new ToolkitItem(_devicesService.DeviceIsConnected ? OldPalette.BluetoothDeviceConnected : Color.Black) { Name = Devices, FontType = ToolkitItem.FontTypes.Brands, FontAwesomeIconCode = '\uf293', Command = new MvxAsyncCommand(OnConnectedDevicesSelected) },
		};

		/// <summary>
		/// System.Timers.Timer raises Elapsed on a thread-pool thread, not on the UI thread.
		/// </summary>
		private void TimerElapsed(object sender, EventArgs e)
		{
			StatsHeaderViewModel.UpdateFromTrip();
		}

		#region callbacks

		Task OnConnectedDevicesSelected() => CloseWithResult(typeof(DevicesViewModel));

		protected override async Task CloseAsync()
		{
			await NavigationService.Close<ToolkitResult>(this, null);
		}

		/// <summary>
		/// Weather needs location access. If permission is already granted, the toolkit closes at
		/// once. Otherwise the user is first told why access is needed, and the system request is
		/// made only if the user agrees. A decline at either step shows a message and keeps the
		/// toolkit open.
		/// </summary>
		private async Task OnWeatherSelected()
		{
			var permissionGranted = await PermissionsHelper.PermissionIsGranted(Permission.Location);

			if (permissionGranted)
			{
				await CloseWithResult(typeof(WeatherToolkitViewModel));
				return;
			}

			var allowedWhenInUse = await InformUserWhyWeNeedBackgroundLocationAccess();

			if (allowedWhenInUse)
			{
				var hasAllowedPermission =
						await PermissionsHelper.CheckOrRequest(Permission.Location);

				if (hasAllowedPermission == PermissionStatus.Granted)
				{
					await CloseWithResult(typeof(WeatherToolkitViewModel));
				}
				else
				{
					InvokeShowMessage("Location Unknown", "Anglr needs access to your location to find weather in your area.");
				}

			}
			else
			{
				InvokeShowMessage("Location Unknown", "Anglr needs access to your location to find weather in your area.");

			}

		}

		private Task OnWaterSelected() => CloseWithResult(typeof(WaterToolkitViewModel));

		/// <summary>
		/// The caller receives a view model type, not an instance, and decides how to open it.
		/// </summary>
		private async Task CloseWithResult(Type navigationDestination)
		{
			await NavigationService.Close(this, new ToolkitResult(navigationDestination));
		}
		#endregion
	}
}
