/*
 * Drives the logbook screen, which has a water tab and a trips tab, each backed by a child view
 * model that receives this instance. Loading is gated on the initial trip sync: until it is
 * reported complete, a sync blocker is shown and no tab data is loaded. Trip saved, ended and
 * synced messages are subscribed while the view exists, and each one triggers a reload of the
 * selected tab. An optional trip id passed to Prepare is held until the view has appeared, then
 * opened in the trips tab.
 */
using System.Threading.Tasks;
using PelraRio.Common.Services;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using Task = System.Threading.Tasks.Task;

using MvvmCross.Navigation;
using System;
using MvvmCross.Plugin.Messenger;
using PelraRio.Common.Services.Data;
using JalvoTro.Web.Api.Models.Catch;
using PelraRio.Common.Services;
using PelraRio.Common.Style;
using JalvoTro.Shared.Enums;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using static PelraRio.Common.ViewModels.ViewModelBase;
using PelraRio.Common.Models.Messages;
using PelraRio.Common.Services.Adjust;
using PelraRio.Common.Managers;
using PelraRio.Common.ViewModels.BodyOfWater;
using PelraRio.Common.ViewModels.Filters;
using MoreLinq;
namespace PelraRio.Common.ViewModels.Logbook
{
    public class LogbookViewModel : ViewModelBase, IMvxViewModel<int>
	{
		public string Title
		{
			get => "Logbook";
		}
		/// <summary>
		/// Set only after a LoadData run reaches its end, so ViewAppearing loads once and later
		/// refreshes come from messages or tab commands.
		/// </summary>
		private bool HasLoadedData { get; set; }

		public IMvxAsyncCommand FindFriendsCommand
		{
			get => new MvxAsyncCommand(ShowFindFriends);
		}

		public IMvxAsyncCommand BackTrackCommand
		{
			// Reached from the empty-state call to action.
			get => new MvxAsyncCommand(ShowViewModelAsync<PelraRio.Common.ViewModels.AnglrVision.AnglrVisionIntroViewModel>);
		} // Nav back to 1st screen in flow

		private readonly MessageListener<TripEndedMessage> _tripEndedMessageListener = new MessageListener<TripEndedMessage>();
		private readonly MessageListener<TripsSyncedMessage> _tripsSyncedMessageListener = new MessageListener<TripsSyncedMessage>();
		private readonly MessageListener<TripsSavedMessage> _tripSavedMessageListener = new MessageListener<TripsSavedMessage>();
		/// <summary>
		/// Used here only for the total trip count that decides the empty blocker.
		/// </summary>
		protected readonly TripDataService _tripDataService = Mvx.IoCProvider.Resolve<TripDataService>();
		/// <summary>
		/// Held from Prepare until ViewAppeared, because navigation must wait for the view to be on
		/// screen.
		/// </summary>
		private int? _pendingTripNavigationId;
		/// <summary>
		/// Static, so every logbook instance shares it; once one instance sees the sync as
		/// complete, new instances start without the sync blocker.
		/// </summary>
		private static bool _initialTripSyncIsComplete;
		/// <summary>
		/// Seeded from the shared static at construction, e.g. false on a first visit before any
		/// sync check has passed.
		/// </summary>
		private bool _showSyncBlocker = !_initialTripSyncIsComplete;
		private bool _showEmptyBlocker = false;
		private LogbookTab _selectedTab = LogbookTab.Water;
		/// <summary>
		/// Starts true, so the screen shows loading until the first LoadData finishes.
		/// </summary>
		private bool _loading = true;

		public LogbookViewModel()
		{
			WaterTabViewModel = new WaterTabViewModel(this);
			TripTabViewModel = new TripTabViewModel(this);
		}

		public void Prepare(int tripId)
		{
			_pendingTripNavigationId = tripId;
		}

		public override void ViewCreated()
		{
			base.ViewCreated();
			// Listeners live between ViewCreated and ViewDestroy, so messages that arrive while no
			// view exists cause no reload.
			_tripSavedMessageListener.Subscribe(HandleTripsSavedMessage);
			_tripEndedMessageListener.Subscribe(HandleTripEndedMessage);
			_tripsSyncedMessageListener.Subscribe(HandleTripsSyncedMessage);
		}

		public override void ViewDestroy(bool viewFinishing = true)
		{
			base.ViewDestroy(viewFinishing);
			_tripSavedMessageListener.Unsubscribe();
			_tripEndedMessageListener.Unsubscribe();
			_tripsSyncedMessageListener.Unsubscribe();
		}

		/// <summary>
		/// async void because it is a message callback; LoadData catches only cancellation, so any
		/// other exception escapes here.
		/// </summary>
		private async void HandleTripsSavedMessage(TripsSavedMessage message)
		{
			await LoadData();
		}

		private async void HandleTripEndedMessage(TripEndedMessage message)
		{
			await LoadData();
		}

		private async void HandleTripsSyncedMessage(TripsSyncedMessage message)
		{
			// Only needed while waiting for the first sync; after that, sync messages are ignored
			// and saves or trip ends drive reloads.
			if (InitialTripSyncIsComplete) return;
			await LoadData();
		}

		public override void ViewAppearing()
		{
			base.ViewAppearing();

			// Runs off the UI thread and is cancelled with the view's token; the sync check
			// happens first so CanLoadData sees a current flag.
			_ = Task.Run(async () =>
			{
				CheckInitialTripSyncCompleted();

				if (!HasLoadedData)
				{
					await LoadData();
				}
			}, ViewDestroyedCancellationTokenSource.Token);
		}

		public override void ViewAppeared()
		{
			base.ViewAppeared();

			if (_pendingTripNavigationId.HasValue)
			{
				// Cleared after use so a later ViewAppeared does not open the same trip again.
				TripTabViewModel.NavigateToTripDetails(_pendingTripNavigationId.Value);
				_pendingTripNavigationId = null;
			}
		}

		private void CheckInitialTripSyncCompleted()
		{
			var initialSyncResult = LocalDataService.InitialTripSyncCompleted();
			// A failed lookup counts as not complete, the same as a successful lookup that returns
			// false.
			if (initialSyncResult.Failure || (initialSyncResult.Success && !initialSyncResult.Payload))
			{
				InitialTripSyncIsComplete = false;
			}
			else
			{
				InitialTripSyncIsComplete = true;
			}

			// Raised explicitly as well, so bindings refresh even when SetProperty finds the value
			// unchanged.
			RaisePropertyChanged(nameof(InitialTripSyncIsComplete));
			ShowSyncBlocker = !InitialTripSyncIsComplete;
		}

		#region - view bindings -

		public bool InitialTripSyncIsComplete
		{
			get => _initialTripSyncIsComplete;
			set => SetProperty(ref _initialTripSyncIsComplete, value);
		}

		public bool ShowSyncBlocker
		{
			get => _showSyncBlocker;
			set => SetProperty(ref _showSyncBlocker, value);
		}

		public bool ShowEmptyBlocker
		{
			get => _showEmptyBlocker;
			set => SetProperty(ref _showEmptyBlocker, value);
		}

		public LogbookTab SelectedTab
		{
			get => _selectedTab;
			set
			{
				SetProperty(ref _selectedTab, value);
				// The filter icon depends on the tab, so it is notified whenever the tab is set.
				RaisePropertyChanged(nameof(ShowFilterIcon));
			}
		}

		/// <summary>
		/// Visible only on the trips tab and only when the sync blocker is hidden.
		/// </summary>
		public bool ShowFilterIcon => !ShowSyncBlocker && _selectedTab == LogbookTab.Trips;

		public System.Drawing.Color FilterButtonColor
		{
			// No filter gives the plain text color; any active filter gives the primary color,
			// marking the button as active.
			get => TripTabViewModel.FilterSelection == null ? ColorPalette.PrimaryTextPalette.Color : ColorPalette.PrimaryColor;
		}

		public void FiltersUpdated()
		{
			RaisePropertyChanged(nameof(FilterButtonColor));
		}

		public IMvxCommand ShowFilterCommand
		{
			get => new MvxCommand(() =>
			{
				TripTabViewModel.FilterTripsCommand.Execute();
			});
		}

		public async Task FilterToWater(BodyOfWaterItemModel selectedBodyOfWater)
		{
            SelectedTab = LogbookTab.Trips;
            // Only the body of water is set; the other four filter criteria are left null.
            TripTabViewModel.FilterSelection = new FilterSelection(null, null, null, null, selectedBodyOfWater);
			FiltersUpdated();
			await LoadData();
		}

		public WaterTabViewModel WaterTabViewModel { get; }

		public TripTabViewModel TripTabViewModel { get; }

		public IMvxAsyncCommand ShowWaterTabCommand
		{
			get => new MvxAsyncCommand(async () =>
			{
				// Leaving for the water tab drops any trips filter, so returning to trips starts
				// unfiltered.
				TripTabViewModel.FilterSelection = null;
				SelectedTab = LogbookTab.Water;
				await LoadData();
			});
		}

		public IMvxAsyncCommand ShowTripsTabCommand
		{
			get => new MvxAsyncCommand(async () =>
			{
				SelectedTab = LogbookTab.Trips;
				await LoadData();
			});
		}

		public bool Loading
		{
			get => _loading;
			set
			{
				SetProperty(ref _loading, value);
				// Forwarded only to the water tab's Loading; the trips tab keeps its own value.
				WaterTabViewModel.Loading = value;
			}
		}

		private async Task LoadData()
		{
			try
			{
				Loading = true;
				// The sync check runs on the thread pool; when it fails, the finally block still
				// resets Loading.
				bool canLoadData = await Task.Run(() => CanLoadData());
				if (!canLoadData) return;

				bool hasData = false;
				switch (SelectedTab)
				{
					case LogbookTab.Water:
						WaterTabViewModel.LoadData();
						hasData = WaterTabViewModel.HasData;
						break;
					case LogbookTab.Trips:
						TripTabViewModel.LoadData();
						hasData = TripTabViewModel.TripItemViewModels.Count > 0;
						break;
				}

				// The empty blocker looks at all trips, not at the selected tab or filter, so a
				// filter with no matches does not show it.
				var tripCountResult = _tripDataService.GetTripCount();
				ShowEmptyBlocker = tripCountResult.Payload == 0;

				HasLoadedData = true;
			}
			catch (OperationCanceledException)
			{
				// View destroyed before we finished
			}
			finally
			{
				Loading = false;
			}
		}

		/// <summary>
		/// A new instance is built on each read.
		/// </summary>
		public Profile.EmptyProfileStateViewModel SyncBlockerViewModel
		{
			get => new Profile.EmptyProfileStateViewModel
			{
				Icon = "cloud-download",
				IconIsFontAsset = true,
				Title = "Hang Tight!",
				Content = "We're syncing down your trips.",
			};
		}

		public Profile.EmptyProfileStateViewModel EmptyStateViewModel
		{
			get => new Profile.EmptyProfileStateViewModel
			{
				Icon = "empty-set",
				IconIsFontAsset = true,
				ButtonText = "BackTrak™",
				CallToActionCommand = BackTrackCommand,
				IntroText = "Welcome to your logbook!",
				Content = "Before you hit the water, build your logbook by running Zaldevan BackTrak™ to record any catches you may have in your photo gallery",
			};
		}

		private bool CanLoadData()
		{
			// The lookup is repeated only while the sync is not yet complete; once the shared flag
			// is true, it is trusted without another check.
			if (!InitialTripSyncIsComplete)
			{
				CheckInitialTripSyncCompleted();
			}
			ShowSyncBlocker = !InitialTripSyncIsComplete;

			return InitialTripSyncIsComplete;
		}

		#endregion

		private async Task ShowFindFriends()
		{
			await this.ShowViewModelAsync<PelraRio.Common.ViewModels.Friends.FindFriendViewModel>();
		}
	}

	/// <summary>
	/// Shared base for the two logbook tabs: it keeps the parent logbook view model, loading and
	/// refresh flags, and a refresh command that calls the tab's own LoadData.
	/// </summary>
	public abstract class TabViewModelBase : ViewModelBase
	{
		private readonly LogbookViewModel _logbookViewModel;
		/// <summary>
		/// Starts true, like the parent's flag, until the parent or the tab resets it.
		/// </summary>
		private bool _loading = true;
		private bool _canRefresh = true;

		protected readonly TripDataService _tripDataService = Mvx.IoCProvider.Resolve<TripDataService>();
		
		protected TabViewModelBase(LogbookViewModel logbookViewModel)
		{
			_logbookViewModel = logbookViewModel;
		}

		protected LogbookViewModel LogbookViewModel => _logbookViewModel;

		public bool Loading
		{
			get => _loading;
			set => SetProperty(ref _loading, value);
		}

		public bool CanRefresh
		{
			get => _canRefresh;
			set => SetProperty(ref _canRefresh, value);
		}

		public IMvxCommand RefreshCommand
		{
			// A new command is built on each read, and each one calls the subclass's LoadData.
			get => new MvxCommand(LoadData);
		}

		public abstract void LoadData();
	}
}
