/*
 * Drives the user's gear screen, which shows tackle and rod combos grouped into categories and a
 * flat list of kayaks, each on its own sub-tab. Loading starts in the background from Initialize,
 * and again whenever a modal host closes the virtual rod start-fishing screen. The loaded lists go
 * through SetGearItems, which rebuilds the bound collections, recomputes the per-tab empty flags,
 * and may switch sub-tab or emphasize the add-gear button through interactions the view listens
 * to. Adding gear and returning from a details screen edit the backing lists _userTackleItems and
 * _userRodComboItems, or the kayak collection directly, and then rerun the same refresh. The
 * bundle from Prepare can request a starting sub-tab and an automatic launch of the add-gear flow,
 * and both are applied once when the view appears.
 */
using PelraRio.Common.Adapters;
using PelraRio.Common.Models.Enums;
using PelraRio.Common.Models.Navigation;
using PelraRio.Common.Models.Navigation.Bundles;
using PelraRio.Common.Models.Navigation.Results;
using PelraRio.Common.ViewModels.Gear.Details;
using PelraRio.Common.ViewModels.ListItems;
using PelraRio.Common.ViewModels.ProductOnboarding.VirtualRod;
using MvvmCross.Commands;
using MvvmCross.Navigation.EventArguments;
using MvvmCross.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading.Tasks;

namespace PelraRio.Common.ViewModels.Gear{
    
    public class UserGearViewModel : UserGearViewModelBase, IMvxViewModel<UserGearBundle>
    {
        /// <summary>
        /// Set the first time the add-gear button is emphasized, so neither SetGearItems nor
        /// ViewAppeared emphasizes it again for this view model.
        /// </summary>
        bool _didAnimateAddGearButton;
        /// <summary>
        /// One-shot request from the bundle; FirstLaunchAddGearIfNeeded clears it before running
        /// the add command, so the flow opens at most once.
        /// </summary>
        bool _shouldLaunchAddGear;

        /// <summary>
        /// Raised with no value to tell the view to emphasize the add-gear button; it is only
        /// raised while every gear list is empty.
        /// </summary>
        public IMvxInteraction EmphasizeMyGearButtonInteraction => _emphasizeMyGearButtonInteraction;
        private readonly MvxInteraction _emphasizeMyGearButtonInteraction = new MvxInteraction();

        /// <summary>
        /// Raised with a sub-tab index for the view to switch to; as used here, 0 is tackle, 1 is
        /// rod combos and 2 is kayaks.
        /// </summary>
        public IMvxInteraction<int> JumpSubtabInteraction => _jumpSubtabInteraction;
        private readonly MvxInteraction<int> _jumpSubtabInteraction = new MvxInteraction<int>();
        
        private readonly BrandedOnboardingNavigationAdapter _brandedOnboardingNavigationAdapter;
        private readonly AddGearNavigationAdapter _addGearNavigationAdapter;

        /// <summary>
        /// Sub-tab requested through the bundle; while it has a value SetGearItems does not
        /// auto-jump, and ViewAppeared applies it once and then clears it.
        /// </summary>
        private int? _initialSubTab;
        
        public string Title { get; } = "My Gear";

        public MvxNotifyTask LoadGearNotifyTask { get; private set; }

        public UserGearViewModel(
            BrandedOnboardingNavigationAdapter brandedOnboardingNavigationAdapter,
            AddGearNavigationAdapter addGearNavigationAdapter)
        {
            _brandedOnboardingNavigationAdapter = brandedOnboardingNavigationAdapter;
            _addGearNavigationAdapter = addGearNavigationAdapter;
        }

        /// <summary>
        /// Forwards a palette change to every item currently in the three bound collections so each
        /// can refresh; items built later read the palette lazily through their () =&gt;
        /// ColorPalette getter.
        /// </summary>
        protected override void AppPaletteChanged(object sender, Type type)
        {
            base.AppPaletteChanged(sender, type);

            foreach (var tacklItem in UserTackleCategoryItems)
            {
                tacklItem.AppPaletteChanged();
            }

            foreach (var rodComboItem in UserRodComboCategoryItems)
            {
                rodComboItem.AppPaletteChanged();
            }

            foreach (var kayakItem in UserKayaksItems)
            {
                kayakItem.AppPaletteChanged();
            }
        }

        /// <summary>
        /// MvvmCross calls this with the navigation bundle before Initialize, so both values are in
        /// place when loading and the first appearance read them.
        /// </summary>
        public void Prepare(UserGearBundle bundle)
        {
            _initialSubTab = bundle.InitialSubTab;
            _shouldLaunchAddGear = bundle.LaunchAddGear;
        }
        
        public override void ViewCreated()
        {
            base.ViewCreated();
            
            // Paired with the unsubscribe in ViewDestroy; while attached, the navigation service's
            // event holds a reference to this view model and keeps calling the reload handler.
            NavigationService.DidChangePresentation += AfterChangePresentation;
        }

        public override void ViewDestroy(bool viewFinishing = true)
        {
            NavigationService.DidChangePresentation -= AfterChangePresentation;
            
            base.ViewDestroy(viewFinishing);
        }

        void AfterChangePresentation(
            object sender,
            ChangePresentationEventArgs e)
        {
            // Only the closing of a modal host whose view model is the virtual rod start-fishing
            // screen triggers a reload; every other presentation change is ignored.
            if (e.Hint is Models.Navigation.PresentationHints.CloseModalHostHint fullScreenCloseHint &&
                fullScreenCloseHint.ViewModelToClose is VirtualRodStartFishingViewModel)
            {
                // Replacing LoadGearNotifyTask lets bindings track the new load; an exception is
                // logged rather than rethrown.
                LoadGearNotifyTask = MvxNotifyTask.Create(Task.Run(InitializeUserGear), ex => LoggingService.LogException(ex,  $"Error loading user gear in {nameof(UserGearViewModel)}"));
            }
        }
        
        public override async Task Initialize()
        {
            // The load runs on a worker thread and is not awaited, so Initialize returns before
            // gear is loaded and failures surface only through the log.
            LoadGearNotifyTask = MvxNotifyTask.Create(Task.Run(InitializeUserGear), ex => LoggingService.LogException(ex,  $"Error loading user gear in {nameof(UserGearViewModel)}"));

            await base.Initialize();
        }

        async Task InitializeUserGear()
        {
            // Clearing all three flags makes the global empty state read false while loading; it
            // is then raised by hand because it is computed and SetProperty on the flags does not
            // raise it.
            ShouldShowTackleEmptyState = false;
            ShouldShowRodComboEmptyState = false;
            ShouldShowKayakEmptyState = false;
            
            await RaisePropertyChanged(nameof(ShouldShowGlobalEmptyState));
            
            
            var tackleItems = LoadUserTackleItems(TackleItemSelectedCommand);
            var rodComboItems = LoadUserRodComboItems(RodComboSelectedCommand);
            var kayakItems = LoadUserKayakItems();

            // The kayak list is passed explicitly here, so unlike the later refreshes this call
            // replaces the kayak collection too.
            await SetGearItems(tackleItems, rodComboItems, kayakItems);
        }

        /// <summary>
        /// The flags are read from the bound collections, so this must run after those are
        /// replaced; the global property is raised last because it derives from the three flags.
        /// </summary>
        Task SetEmptyStateFlags()
        {
            ShouldShowTackleEmptyState = !UserTackleCategoryItems.Any();
            ShouldShowRodComboEmptyState = !UserRodComboCategoryItems.Any();
            ShouldShowKayakEmptyState = !UserKayaksItems.Any();
            
            return RaisePropertyChanged(nameof(ShouldShowGlobalEmptyState));
        }
        
        /// <summary>
        /// The flat lists are the source of truth and the categorized collections are rebuilt from
        /// them on every call, so callers edit the lists first and then call here. Every caller
        /// except InitializeUserGear omits the kayak list, which leaves UserKayaksItems as it is;
        /// AddGear edits that collection in place beforehand.
        /// </summary>
        async Task SetGearItems(
            List<UserGearTackleItemViewModel> userTackleItems,
            List<UserGearRodComboItemViewModel> userRodComboItems,
            List<UserKayakItemViewModel> userKayakItems = null)
        {
            _userTackleItems = userTackleItems;
            _userRodComboItems = userRodComboItems;

            UserTackleCategoryItems = new MvxObservableCollection<UserGearTackleCategoryItemViewModel>(CategorizeTackleItems(_userTackleItems));
            UserRodComboCategoryItems = new MvxObservableCollection<UserGearRodComboCategoryItemViewModel>(CategorizeRodComboItems(_userRodComboItems));

            if (userKayakItems != null)
            {
                UserKayaksItems = new MvxObservableCollection<UserKayakItemViewModel>(userKayakItems);
            }
            
            await SetEmptyStateFlags();

            // When the tackle tab would be empty and no sub-tab was requested, jump to the first
            // non-empty tab. Example: no tackle, no rod combos and two kayaks gives index 2; if
            // all three are empty the index stays 0.
            if (ShouldShowTackleEmptyState && !_initialSubTab.HasValue)
            {
                var index = 0;
                if (!ShouldShowRodComboEmptyState) index = 1;
                else if (!ShouldShowKayakEmptyState) index = 2;
        
                // Raised through RunOnUIThread because this method can run on the worker thread
                // started by Task.Run.
                await RunOnUIThread(() => _jumpSubtabInteraction.Raise(index));
            }

            // Guarded by the flag, so the emphasis happens once per view model even though
            // ViewAppeared checks the same condition.
            if (ShouldShowGlobalEmptyState && !_didAnimateAddGearButton)
            {
                AnimateGearButton();
            }
        }

        void AnimateGearButton()
        {
            _didAnimateAddGearButton = true;

            // Not awaited; the flag is set before dispatch so another caller in the meantime does
            // not trigger it again.
            RunOnUIThread(_emphasizeMyGearButtonInteraction.Raise);
        }

        void FirstLaunchAddGearIfNeeded()
        {
            if (_shouldLaunchAddGear)
            {
                _shouldLaunchAddGear = false;
                
                AddGearCommand.Execute();
            }
        }
        
        public override void ViewAppeared()
        {
            base.ViewAppeared();

            // Covers an empty state that was reached without passing through SetGearItems, such as
            // after the kayak details command, which only recomputes the flags.
            if (ShouldShowGlobalEmptyState && !_didAnimateAddGearButton)
            {
                AnimateGearButton();
            }

            FirstLaunchAddGearIfNeeded();
            
            // Applied directly and only once; clearing it lets later refreshes in SetGearItems
            // auto-jump again.
            if (_initialSubTab.HasValue)
            {
                _jumpSubtabInteraction.Raise(_initialSubTab.Value);
                _initialSubTab = null;
            }
        }

        /// <summary>
        /// Computed with no backing field, so it must be raised explicitly whenever one of the
        /// three flags changes; all three start false, so it reads false until the first load sets
        /// them.
        /// </summary>
        public bool ShouldShowGlobalEmptyState => 
            ShouldShowTackleEmptyState && ShouldShowRodComboEmptyState && ShouldShowKayakEmptyState;

        bool _shouldShowTackleEmptyState;
        public bool ShouldShowTackleEmptyState
        {
            get => _shouldShowTackleEmptyState;
            set => SetProperty(ref _shouldShowTackleEmptyState, value);
        }
        
        bool _shouldShowRodComboEmptyState;
        public bool ShouldShowRodComboEmptyState
        {
            get => _shouldShowRodComboEmptyState;
            set => SetProperty(ref _shouldShowRodComboEmptyState, value);
        }
        
        bool _shouldShowKayakEmptyState;
        public bool ShouldShowKayakEmptyState
        {
            get => _shouldShowKayakEmptyState;
            set => SetProperty(ref _shouldShowKayakEmptyState, value);
        }

        /// <summary>
        /// Flat list of tackle item view models behind UserTackleCategoryItems; it has no value
        /// until the first load and is edited in place by AddGear and the tackle details flow
        /// before SetGearItems regroups it.
        /// </summary>
        List<UserGearTackleItemViewModel> _userTackleItems;

        private MvxObservableCollection<UserGearTackleCategoryItemViewModel> _userTackleCategoryItems = new MvxObservableCollection<UserGearTackleCategoryItemViewModel>();
        public MvxObservableCollection<UserGearTackleCategoryItemViewModel> UserTackleCategoryItems
        {
            get => _userTackleCategoryItems;
            set => SetProperty(ref _userTackleCategoryItems, value);
        }

        /// <summary>
        /// Flat list of rod combo item view models behind UserRodComboCategoryItems, used the same
        /// way as the tackle list.
        /// </summary>
        List<UserGearRodComboItemViewModel> _userRodComboItems;
        
        private MvxObservableCollection<UserGearRodComboCategoryItemViewModel> _userRodCombos = new MvxObservableCollection<UserGearRodComboCategoryItemViewModel>();
        public MvxObservableCollection<UserGearRodComboCategoryItemViewModel> UserRodComboCategoryItems
        {
            get => _userRodCombos;
            set => SetProperty(ref _userRodCombos, value);
        }

        /// <summary>
        /// Kayaks are not categorized, so this collection is bound directly and, after the first
        /// load, edited in place rather than rebuilt.
        /// </summary>
        private MvxObservableCollection<UserKayakItemViewModel> _userKayakItems = new MvxObservableCollection<UserKayakItemViewModel>();
        public MvxObservableCollection<UserKayakItemViewModel> UserKayaksItems
        {
            get => _userKayakItems;
            set => SetProperty(ref _userKayakItems, value);
        }

        /// <summary>
        /// Each access builds a new command. A null result from AddGearTypeViewModel means that
        /// screen closed without a choice, and a null from the adapter means nothing was added;
        /// both end the command with no refresh.
        /// </summary>
        public IMvxAsyncCommand AddGearCommand => new MvxAsyncCommand(async () =>
        {
            var result = await ShowViewModelForResult<AddGearTypeViewModel, AddGearResult>();
            if (result != null)
            {
                var newGear = await _addGearNavigationAdapter.AddGear(result.SelectedType, GetType());
                if (newGear == null) return;

                // Picks the tab that shows the new gear: any rig gives 1, otherwise any vessel
                // gives 2, otherwise 0 for tackle. Example: a rig plus a lure gives 1.
                var subPageToDisplayOnReturn = 0;
                if (newGear.Any(t => t is Domain.UserGear.UserRig)) subPageToDisplayOnReturn = 1;
                else if (newGear.Any(t => t is  Domain.UserGear.UserVessel)) subPageToDisplayOnReturn = 2;
                    
                // Raised before the reload, so the view switches tabs while AddGear updates the
                // lists in the background.
                _jumpSubtabInteraction.Raise(subPageToDisplayOnReturn);

                if (newGear != null)
                {
                    LoadGearNotifyTask = MvxNotifyTask.Create(Task.Run(() => AddGear(newGear)), ex => LoggingService.LogException(ex,  $"Error adding gear in {nameof(UserGearViewModel)}"));
                }
            }
        });


        /// <summary>
        /// Looks up each new entry by id through the data service for its type, wraps it in an item
        /// view model and appends it. Rigs go to the rod combo list, lures, baits and flies to the
        /// tackle list, and vessels straight into UserKayaksItems. A failed lookup skips that entry
        /// and an exception is logged per entry, so one bad record does not stop the rest.
        /// </summary>
        Task AddGear(
            IEnumerable<Domain.UserGear.UserGear> userGears)
        {
            // A null or empty input returns at once, without touching the lists or running a
            // refresh.
            if (userGears == null || !userGears.Any()) return Task.CompletedTask;
            
            foreach (var userGear in userGears)
            {
                try
                {
                    switch (userGear)
                    {
                        case Domain.UserGear.UserRig t:
                        {
                            var result = _userRigDataService.Get(t.Id.Value);
                            // continue moves on to the next gear entry, leaving the lists
                            // unchanged for this one.
                            if (result.Failure) continue;

                            _userRodComboItems.Add(new UserGearRodComboItemViewModel(result.Payload, RodComboSelectedCommand, () => ColorPalette));
                            break;
                        }
                        case Domain.UserGear.UserLure t:
                        {
                            var result = _userLureDataService.Get(t.Id.Value);
                            if (result.Failure) continue;

                            _userTackleItems.Add(new UserGearTackleItemViewModel(result.Payload, TackleItemSelectedCommand, () => ColorPalette));
                            break;
                        }
                        case Domain.UserGear.UserBait t:
                        {
                            var result = _userBaitDataService.Get(t.Id.Value);
                            if (result.Failure) continue;

                            _userTackleItems.Add(new UserGearTackleItemViewModel(result.Payload, TackleItemSelectedCommand, () => ColorPalette));
                            break;
                        }
                        case Domain.UserGear.UserFly t:
                        {
                            var result = _userFlyDataService.Get(t.Id.Value);
                            if (result.Failure) continue;

                            _userTackleItems.Add(new UserGearTackleItemViewModel(result.Payload, TackleItemSelectedCommand, () => ColorPalette));
                            break;
                        }
                        case Domain.UserGear.UserVessel t:
                        {
                            var result = _userVesselDataService.Get(t.Id.Value);
                            if (result.Failure) continue;

                            var userVessel = result.Payload;
                            var (image, isUser) = userVessel.GetPreferredDisplayImage();
                            // Added to the bound collection directly; SetGearItems below gets no
                            // kayak list, so this collection is kept rather than replaced.
                            UserKayaksItems.Add(new UserKayakItemViewModel(userVessel, () => ColorPalette));
                            break;
                        }
                    }
                }
                catch (Exception ex)
                {
                    LoggingService.LogException(ex, $"Error adding viewmodel for {userGear.GetType().Name} {userGear.Id}");
                }
            }

            // Regroups tackle and rod combos from the updated lists and recomputes the empty
            // flags.
            return SetGearItems(_userTackleItems, _userRodComboItems);
        }

        /// <summary>
        /// Opens rig details with edit and delete allowed, keyed by the item's RecordId. A null
        /// result leaves the lists alone. Otherwise the old item view model is removed and, unless
        /// the rig was deleted, one built from the returned rig takes its old index, so order is
        /// kept. Example: editing the item at index 3 removes it and inserts the replacement at 3.
        /// </summary>
        public IMvxAsyncCommand<UserGearRodComboItemViewModel> RodComboSelectedCommand =>
            new MvxAsyncCommand<UserGearRodComboItemViewModel>(async item =>
            {
                var result = await ShowViewModelForResult<RigDetailsViewModel, 
                    GearDetailsBundle, GearDetailsResult<Domain.UserGear.UserRig>>(new GearDetailsBundle((int)item.RecordId, editEnabled: true, deleteEnabled: true));

                if (result != null && _userRodComboItems.Any())
                {
                    var existingRig = _userRodComboItems.First(r => r.RecordId == item.RecordId);
                    
                    if (existingRig is { })
                    {
                        var oldPosition = _userRodComboItems.IndexOf(existingRig);
                        _userRodComboItems.Remove(existingRig);

                        if (!result.WasDeleted)
                        {
                            // IndexOf gives -1 for a missing item, and Math.Max clamps that to the
                            // front of the list.
                            _userRodComboItems.Insert(Math.Max(0, oldPosition),
                                new UserGearRodComboItemViewModel(result.Item, RodComboSelectedCommand, () => ColorPalette));
                        }
                    }
                }

                // Runs even when the result is null, regrouping categories and recomputing the
                // empty flags.
                await SetGearItems(_userTackleItems, _userRodComboItems);
            });

        /// <summary>
        /// Routes by gear type to the matching details screen; each type has its own result type,
        /// so the three branches differ only in their generic arguments. Gear types other than
        /// baits, flies and lures throw NotImplementedException.
        /// </summary>
        public IMvxAsyncCommand<UserGearTackleItemViewModel> TackleItemSelectedCommand =>
            new MvxAsyncCommand<UserGearTackleItemViewModel>(async item =>
            {
                switch (item.GearType)
                {
                    case GearType.Baits:
                        var baitResult = await ShowViewModelForResult<BaitDetailsViewModel,
                            GearDetailsBundle, GearDetailsResult<Domain.UserGear.UserBait>>(new GearDetailsBundle((int)item.RecordId, editEnabled: true, deleteEnabled: true));

                        if (baitResult != null) HandleReturnFromTacklDetails(item, GearType.Baits, baitResult.Item, baitResult.WasDeleted);
                        break;

                    case GearType.Flies:
                        var flyResult = await ShowViewModelForResult<FlyDetailsViewModel,
                            GearDetailsBundle, GearDetailsResult<Domain.UserGear.UserFly>>(new GearDetailsBundle((int)item.RecordId, editEnabled: true, deleteEnabled: true));

                        if (flyResult != null) HandleReturnFromTacklDetails(item, GearType.Flies, flyResult.Item, flyResult.WasDeleted);
                        break;

                    case GearType.Lures:
                        var lureResult = await ShowViewModelForResult<LureDetailsViewModel,
                            GearDetailsBundle, GearDetailsResult<Domain.UserGear.UserLure>>(new GearDetailsBundle((int)item.RecordId, editEnabled: true, deleteEnabled: true));

                        if (lureResult != null) HandleReturnFromTacklDetails(item, GearType.Lures, lureResult.Item, lureResult.WasDeleted);
                        break;

                    default:
                        throw new NotImplementedException($"showing gear details for {item.GearType} not implemented ");
                }

                await SetGearItems(_userTackleItems, _userRodComboItems);
            });

        /// <summary>
        /// Applies a details result to _userTackleItems by removing the matching item view model
        /// and, unless the gear was deleted, inserting one built from the returned gear at the same
        /// index. Matching on both RecordId and GearType keeps a bait and a lure that share a
        /// RecordId apart. It does nothing when the list is empty, and the caller regroups
        /// afterward.
        /// </summary>
        void HandleReturnFromTacklDetails<T>(UserGearTackleItemViewModel itemViewModel, GearType type, T newGear, bool wasDeleted)
            where T : Domain.UserGear.UserGear
        {
            if (!_userTackleItems.Any()) return;

            var existingItem = _userTackleItems.First(b => b.RecordId == itemViewModel.RecordId && b.GearType == type);
            
            if (existingItem is { })
            {
                var oldPosition = _userTackleItems.IndexOf(existingItem);
                _userTackleItems.Remove(existingItem);

                if (!wasDeleted)
                {
                    _userTackleItems.Insert(Math.Max(0, oldPosition), new UserGearTackleItemViewModel(newGear, TackleItemSelectedCommand, () => ColorPalette));
                }
            }
        }
        
        /// <summary>
        /// Uses the same replace-or-remove step as the other details commands, but kayaks are
        /// matched by LocalId and edited directly in the bound UserKayaksItems. Afterward only
        /// SetEmptyStateFlags runs, since there are no kayak categories to rebuild.
        /// </summary>
        public IMvxAsyncCommand<UserKayakItemViewModel> KayakItemSelectedCommand =>
            new MvxAsyncCommand<UserKayakItemViewModel>(async item =>
            {
                var result = await ShowViewModelForResult<VesselDetailsViewModel,
                    GearDetailsBundle, GearDetailsResult<Domain.UserGear.UserVessel>>(new GearDetailsBundle((int)item.LocalId, editEnabled: true, deleteEnabled: true));

                if (result != null)
                {
                    var existingItem = UserKayaksItems.First(i => i.LocalId == item.LocalId);
                    
                    if (existingItem is { })
                    {
                        var oldPosition = UserKayaksItems.IndexOf(existingItem);
                        UserKayaksItems.Remove(existingItem);

                        if (!result.WasDeleted)
                        {
                            var newItem = result.Item;
                            var (image, isUser) = newItem.GetPreferredDisplayImage();
                            UserKayaksItems.Insert(Math.Max(0, oldPosition),
                                new UserKayakItemViewModel(newItem, () => ColorPalette));
                        }
                    }
                }

                // Runs even when the details screen returned null.
                await SetEmptyStateFlags();
            });
        
    }
}
