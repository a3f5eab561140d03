/*
 * Lets the user choose one rod combo and one piece of tackle (a lure, bait or fly) and returns the
 * choice as a SelectGearResult. Prepare takes the ids of the current selection, and Initialize
 * loads them on a background task, but only once the initial gear sync reports success. The select
 * commands open child pickers and replace one slot from their result, and clearing empties both
 * slots. Save returns the selection directly, while closing asks whether to keep the changes only
 * when a command has set _gearChanged.
 */
using PelraRio.Common.Models.Navigation.Bundles;
using PelraRio.Common.Models.Navigation.Results;
using PelraRio.Common.Services.Data.Gear.UserGear;
using PelraRio.Domain.UserGear;
using MvvmCross;
using System;
using System.Threading.Tasks;
using MvvmCross.Commands;
using PelraRio.Common.Models.Enums;
using PelraRio.Common.Models.Interaction;
using MvvmCross.ViewModels;

namespace PelraRio.Common.ViewModels.Gear
{
    public class SelectGearViewModel : ViewModelBase, IMvxViewModel<SelectGearNavigationBundle, SelectGearResult>
    {
        #region Services

        /// <summary>
        /// The data services are resolved from the IoC container when the instance is constructed,
        /// not injected.
        /// </summary>
        private readonly UserLureDataService _userLureDataService = Mvx.IoCProvider.Resolve<UserLureDataService>();
        private readonly UserBaitDataService _userBaitDataService = Mvx.IoCProvider.Resolve<UserBaitDataService>();
        private readonly UserFlyDataService _userFlyDataService = Mvx.IoCProvider.Resolve<UserFlyDataService>();
        private readonly UserRigDataService _userRigDataService = Mvx.IoCProvider.Resolve<UserRigDataService>();
        #endregion

        public TaskCompletionSource<object> CloseCompletionSource { get; set; }

        public string Title { get; } = "Select Gear";

        private long? _userRigId;
        long? _userLureId;
        long? _userBaitId;
        long? _userFlyId;

        private UserRig _userRig;
        private UserLure _userLure;
        private UserBait _userBait;
        private UserFly _userFly;

        private string _selectedTackleName;
        private string _selectedRodComboName;

        public MvxNotifyTask LoadGearTask { get; private set; }

        /// <summary>
        /// Both slots begin with the "—" placeholder, so the view has a name to show before any
        /// gear is loaded.
        /// </summary>
        public SelectGearViewModel()
        {
            ClearRigSelection();
            ClearTackleSelection();
        }

        /// <summary>
        /// With a null bundle the ids stay null and LoadGear loads nothing.
        /// </summary>
        public void Prepare(SelectGearNavigationBundle bundle)
        {
            if (bundle != null)
            {
                _userRigId = bundle.UserRigId;
                _userLureId = bundle.UserLureId;
                _userBaitId = bundle.UserBaitId;
                _userFlyId = bundle.UserFlyId;
            }
        }

        public override Task Initialize()
        {
            LoadData();

            return base.Initialize();
        }

        /// <summary>
        /// A load still in progress is not restarted, so repeated taps on
        /// RecheckInitialTackleSyncStatus do not run overlapping loads. Task.Run keeps the
        /// data-service calls off the calling thread, and a failed load is only logged through the
        /// MvxNotifyTask error callback.
        /// </summary>
        void LoadData()
        {
            if(LoadGearTask != null && !LoadGearTask.IsCompleted)
            {
                return;
            }

            LoadGearTask = MvxNotifyTask.Create(Task.Run(() => LoadGear()), (ex) => {
                LoggingService.LogException(ex, "Error loading gear in SelectGearViewModel");
            });
        }

       
        /// <summary>
        /// If the sync is incomplete, nothing is loaded and InitialTackleSyncIsComplete is false,
        /// so the view can offer a recheck. The tackle slots are not cleared here, so when a bundle
        /// carries several tackle ids, each of them is loaded and the name shown is that of the
        /// last one loaded.
        /// </summary>
        void LoadGear()
        {
            CheckInitialTackleSyncComplete();
            if (InitialTackleSyncIsComplete)
            {
                if (_userRigId.HasValue) LoadUserRig(_userRigId.Value);
                if (_userLureId.HasValue) LoadUserLure(_userLureId.Value);
                if (_userBaitId.HasValue) LoadUserBait(_userBaitId.Value);
                if (_userFlyId.HasValue) LoadUserFly(_userFlyId.Value);
            }
        }

        void LoadUserRig(long id)
        {
            var result = _userRigDataService.Get((int)id);
            if (result.Success)
            {
                _userRig = result.Payload;
                SelectedRodComboName = _userRig.GetDisplayName();
            }
            else
            {
                LoggingService.LogServiceResult(result, $"Error loading UserRig with id {id}");
            }
        }

        void LoadUserLure(long id)
        {
            var result = _userLureDataService.Get((int)id);
            if (result.Success)
            {
                _userLure = result.Payload;
                SelectedTackleName = _userLure.GetDisplayName();
            }
            else
            {
                LoggingService.LogServiceResult(result, $"Error loading UserLure with id {id}");
            }
        }

        void LoadUserBait(long id)
        {
            var result = _userBaitDataService.Get((int)id);
            if (result.Success)
            {
                _userBait = result.Payload;
                // A bait is shown by the name of its gear category.
                SelectedTackleName = _userBait.Bait.GearCategory.Name;
            }
            else
            {
                LoggingService.LogServiceResult(result, $"Error loading UserBait with id {id}");
            }
        }

        void LoadUserFly(long id)
        {
            var result = _userFlyDataService.Get((int)id);
            if (result.Success)
            {
                _userFly = result.Payload;
                // When there is no catalogue fly or no category, the custom fly text is used
                // instead.
                SelectedTackleName = _userFly.Fly?.GearCategory?.Name ?? _userFly.CustomFly;
            }
            else
            {
                LoggingService.LogServiceResult(result, $"Error loading UserFly with id {id}");
            }
        }

        /// <summary>
        /// Clearing first keeps one tackle slot at most: choosing a lure drops any bait or fly. A
        /// failed load leaves the slot empty with the "—" placeholder. Other gear types change
        /// nothing.
        /// </summary>
        void LoadUserTackleForSelectionResult(GearType type, long id)
        {
            switch (type)
            {
                case GearType.RodCombos:
                    ClearRigSelection();
                    LoadUserRig(id);
                    break;
                case GearType.Lures:
                    ClearTackleSelection();
                    LoadUserLure(id);
                    break;
                case GearType.Baits:
                    ClearTackleSelection();
                    LoadUserBait(id);
                    break;
                case GearType.Flies:
                    ClearTackleSelection();
                    LoadUserFly(id);
                    break;
                default:
                    break;
            }
        }

        void CheckInitialTackleSyncComplete()
        {
            var gearSyncResult = LocalDataService.InitialGearSyncCompleted();
            // Only a successful result whose payload is true counts as complete; a failure and a
            // false payload both count as incomplete.
            if (gearSyncResult.Failure || (gearSyncResult.Success && gearSyncResult.Payload == false))
            {
                InitialTackleSyncIsComplete = false;
            }
            else
            {
                InitialTackleSyncIsComplete = true;
            }
            RaisePropertyChanged(nameof(InitialTackleSyncIsComplete));
        }


        /// <summary>
        /// This starts as true, so the view does not show the incomplete state before the first
        /// check runs.
        /// </summary>
        bool _initialTackleSyncIsComplete = true;

        void ClearTackleSelection()
        {
            SelectedTackleName = "—";
            _userLure = null;
            _userBait = null;
            _userFly = null;
        }

        void ClearRigSelection()
        {
            SelectedRodComboName = "—";
            _userRig = null;
        }

        /// <summary>
        /// Set by the select and clear commands, and read by CloseAsync to decide whether to
        /// prompt.
        /// </summary>
        bool _gearChanged = false;

        public string SelectedTackleName
        {
            get
            {
                return _selectedTackleName;
            }
            set
            {
                // Leading and trailing commas are removed, so ",Spinner," is stored as "Spinner";
                // null stays null.
                SetProperty(ref _selectedTackleName, value?.TrimStart(',').TrimEnd(','));
            }
        }

        public string SelectedRodComboName
        {
            get
            {
                return _selectedRodComboName;
            }
            set
            {
                SetProperty(ref _selectedRodComboName, value);
            }
        }

        public bool InitialTackleSyncIsComplete
        {
            get
            {
                return _initialTackleSyncIsComplete;
            }
            set
            {
                SetProperty(ref _initialTackleSyncIsComplete, value);
            }
        }

        public IMvxAsyncCommand SelectTackleCommand
        {
            get
            {
                return new MvxAsyncCommand(async () =>
                {
                    // A null result means the picker was closed without a choice, and the current
                    // selection is left unchanged.
                    var result = await ShowViewModelForResult<SelectTackleViewModel, SelectTackleNavigationResult>();
                    if (result != null)
                    {
                        // For lures, baits and flies, the clear-and-reload below replaces this
                        // name with the loaded item's name, or with "—" if the load fails.
                        SelectedTackleName = result.DisplayName;
                        LoadUserTackleForSelectionResult(result.SelectedGearType, result.SelectedUserTackleId);
                        _gearChanged = true;
                    }
                });
            }
        }

        public IMvxAsyncCommand SelectRodComboCommand
        {
            get
            {
                return new MvxAsyncCommand(async () =>
                {
                    var result = await ShowViewModelForResult<SelectRodComboViewModel, SelectRodComboNavigationResult>();
                    if (result != null)
                    {
                        SelectedRodComboName = result.DisplayName;
                        LoadUserTackleForSelectionResult(GearType.RodCombos, result.SelectedUserRigId);
                        _gearChanged = true;
                    }
                });
            }
        }

        public IMvxCommand RecheckInitialTackleSyncStatus
        {
            get
            {
                return new MvxCommand(() =>
                {
                    LoadData();
                });
            }
        }

        public IMvxCommand ClearCommand
        {
            get
            {
                return new MvxCommand(() =>
                {
                    ClearRigSelection();
                    ClearTackleSelection();
                    _gearChanged = true;
                });
            }
        }

        public IMvxAsyncCommand SaveCommand
        {
            get
            {
                return new MvxAsyncCommand(async () =>
                {
                    // Returns the current slots as they are, including nulls for any slot left
                    // empty.
                    await NavigationService.Close(this, new SelectGearResult(_userRig, _userLure, _userBait, _userFly));
                });
            }
        }

        /// <summary>
        /// Turns the callback-based prompt into an awaitable task; the result is true only when the
        /// answer is exactly "Yes".
        /// </summary>
        protected Task<bool> ShouldSave()
        {
            var tcs = new TaskCompletionSource<bool>();

            var promptAction = new PromptAction("Save Changes?", "Selected gear has been changed. Would you like to save the changes?", "No", "Yes",
                                                (answer) => tcs.TrySetResult(answer == "Yes"));

            _promptInteraction.Raise(promptAction);

            return tcs.Task;
        }

        protected override async Task CloseAsync()
        {
            // Because of the short-circuit, the prompt is shown only when a command has changed
            // the gear; an unchanged screen, or an answer of "No", closes with a null result.
            if (_gearChanged && await ShouldSave())
            {
                await NavigationService.Close(this, new SelectGearResult(_userRig, _userLure, _userBait, _userFly));
            }
            else
            {
                await NavigationService.Close(this, null);
            }
        }
    }
}
