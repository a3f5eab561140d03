/*
 * Builds the list of developer testing actions shown on a settings screen and runs whichever one
 * the user picks. Prepare calls SetupItemViewModels, which wraps each action in a
 * SettingsItemViewModel holding a title, a second text and a command, then publishes the list
 * through ItemViewModels. The view sends taps to ItemSelectedCommand, which awaits async commands
 * and executes the others directly. Actions resolve services from the MvvmCross IoC container only
 * when they run. They report back through acknowledgement dialogs, messenger publications, the
 * action-sheet interaction or onboarding navigation. Every command exposed as a property is
 * expression-bodied, so each read builds a new command object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PelraRio.Common.Models.Interaction;
using PelraRio.Common.ViewModels.ListItems;
using PelraRio.Common.Adapters;
using PelraRio.Common.Models.Domain.ThemedExperiences;
using PelraRio.Common.Models.Messages;
using PelraRio.Common.Providers;
using PelraRio.Common.ServiceDefinition;
using PelraRio.Common.ServiceDefinition.Devices;
using PelraRio.Common.Services.Data;
using PelraRio.Common.Style;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using Xamarin.Essentials;
using MoreLinq;
using PelraRio.Common.Models;
using Newtonsoft.Json;
using Xamarin.Auth;

namespace PelraRio.Common.ViewModels.Settings
{
    public class TestingSettingsViewModel : ViewModelBase
    {
        private readonly IIapHelper _iapHelper;
        private readonly IDevicesService _devicesService;
        private readonly ChallengeDataService _challengeDataService;
        private readonly IMvxMessenger _messenger;
        private readonly IDeviceSpecific _deviceSpecific;

        /// <summary>
        /// Kept as fields so that both branches of the list built in SetupItemViewModels share the
        /// same item instances.
        /// </summary>
        private SettingsItemViewModel _vibeOnboardingItem;
        private SettingsItemViewModel _fenreniaOnboardingItem;
        private SettingsItemViewModel _tfOnboardingItem;
        private SettingsItemViewModel _alreviaOnboardingItem;
        private SettingsItemViewModel _lightningOnboardingItem;
        private SettingsItemViewModel _vrOnboardingItem;
        private SettingsItemViewModel _bullseyeOnboardingViewModel;
        private SettingsItemViewModel _randomBadgeItem;
        private SettingsItemViewModel _clearBadgeItem;
        private SettingsItemViewModel _queueBadgeChecksItem;
        private SettingsItemViewModel _testChallengesItem;
        private SettingsItemViewModel _badgesAndChallengesItem;
        private SettingsItemViewModel _colorThemeViewItem;

        public IMvxInteraction<SiwaAction> SiwaInteraction => _interactionSiwa;
        private readonly MvxInteraction<SiwaAction> _interactionSiwa = new MvxInteraction<SiwaAction>();
        /// <summary>
        /// Starts as an empty collection, so a binding read before Prepare sees no items rather
        /// than null.
        /// </summary>
        private MvxObservableCollection<SettingsItemViewModel> _itemViewModels= new MvxObservableCollection<SettingsItemViewModel>();

        public TestingSettingsViewModel(IIapHelper iapHelper, IDevicesService devicesService, ChallengeDataService challengeDataService, IMvxMessenger messenger, IDeviceSpecific deviceSpecific)
        {
            // Each dependency is checked up front, so a missing registration fails at construction
            // with the parameter's name instead of later inside a command.
            _iapHelper = iapHelper ?? throw new ArgumentNullException(nameof(iapHelper));
            _devicesService = devicesService ?? throw new ArgumentNullException(nameof(devicesService));
            _challengeDataService = challengeDataService ?? throw new ArgumentNullException(nameof(challengeDataService));
            _messenger = messenger ?? throw new ArgumentNullException(nameof(messenger));
            _deviceSpecific = deviceSpecific ?? throw new ArgumentNullException(nameof(deviceSpecific));
        }

        public string Title => "Testing";

        /// <summary>
        /// The items are built here rather than in the constructor, so they exist once the view
        /// model has been prepared for navigation and before the view binds to ItemViewModels.
        /// </summary>
        public override void Prepare()
        {
            base.Prepare();
            SetupItemViewModels();
        }

        private void SetupItemViewModels()
        {
            // Each onboarding item picks a themed-experience type and a navigation source. The
            // source decides how the onboarding flow believes it was reached: deep link, item
            // added or item connected.
            _vibeOnboardingItem = new SettingsItemViewModel(
                "Vibe", "(deep link)",
                ProductOnboardingDemoCommand<VibeThemedExperienceData>(ThemedExperienceNavigationSource.DeepLink));
            _lightningOnboardingItem = new SettingsItemViewModel(
                    "Lightning", "(deep link)",
                    ProductOnboardingDemoCommand<LightningThemedExperienceData>(ThemedExperienceNavigationSource.DeepLink));
            
            _tfOnboardingItem = new SettingsItemViewModel(
                "13 Fishing", "(deep link)",
                ProductOnboardingDemoCommand<ThirteenThemedExperienceData>(ThemedExperienceNavigationSource.DeepLink));
             _alreviaOnboardingItem = new SettingsItemViewModel(
                    "Alrevia", "(deep link)",
                    ProductOnboardingDemoCommand<AlreviaThemedExperienceData>(ThemedExperienceNavigationSource.DeepLink));
             
             _fenreniaOnboardingItem = new SettingsItemViewModel(
                    "FenreNia", "(deep link)",
                    ProductOnboardingDemoCommand<FenreNiaThemedExperienceData>(ThemedExperienceNavigationSource.DeepLink));
            _vrOnboardingItem = new SettingsItemViewModel(
                    "VR", "(add)",
                ProductOnboardingDemoCommand<VirtualRodThemedExperienceData>(ThemedExperienceNavigationSource.ItemAdded));
            
            _bullseyeOnboardingViewModel = new SettingsItemViewModel(
                "Bullseye", "onboarding",
                ProductOnboardingDemoCommand<ZaldevanBullseyeThemedExperienceData>(ThemedExperienceNavigationSource.ItemConnected));
            
            _randomBadgeItem = new SettingsItemViewModel(
                "All My Badges", "(as if earned)", ShowEarnedBadgesCommand);

            // Resolves the badge data service at tap time. A success and any exception both end in
            // an acknowledgement, so the user always sees an outcome and the exception does not
            // escape the command.
            _clearBadgeItem = new SettingsItemViewModel("Clear Badges", "chevron-right", new MvxAsyncCommand(async () =>
            {
                try
                {
                    var userBadgeService = Mvx.IoCProvider.Resolve<UserBadgeDataService>();
                    userBadgeService.ClearUserBadges();
                    await ShowAcknowledgement("Badges Cleared", "Badges cleared successfully");
                }
                catch (Exception e)
                {
                    await ShowAcknowledgement("Badge Clear Failed", e.Message);
                }
            }), null);
            
            _testChallengesItem = new SettingsItemViewModel("Completed Challenges", "chevron-right", ShowCompletedChallengesCommand);

            // The null-conditional call skips the checks when the resolved service is null. The
            // acknowledgement is returned in either case, so the command's task completes only
            // after the dialog's task does.
            _queueBadgeChecksItem = new SettingsItemViewModel("Trigger All Badge Checks", "🍕", new MvxAsyncCommand(() =>
            {
                var badgesService = Mvx.IoCProvider.Resolve<IBadgesService>();
                badgesService?.TriggerAllBadgeChecks();
                return ShowAcknowledgement("Badge Checks Queued", "Queued 'em");
            }));

            // Awaiting the challenges command first means its acknowledgement dialogs finish
            // before the earned-badges message is published.
            _badgesAndChallengesItem = new SettingsItemViewModel("Badges & Challenges", "chevron-right", new MvxAsyncCommand(async () =>
            {
                await ShowCompletedChallengesCommand.ExecuteAsync();
                ShowEarnedBadgesCommand.Execute();
            }));

            // The menu items are ActionSheetItem entries with callbacks that set or clear the
            // stored palette. Raising the action sheet hands the choice to the view, and the empty
            // first callback does nothing.
            _colorThemeViewItem = new SettingsItemViewModel("Theme", "chevron-right", new MvxCommand(() => {
                var actionSheet = new ActionSheetAction("set color theme", "(persisted)", () => { },
                    new ActionSheetItem("light", false, AppColorPaletteExtensions.Set<LightBluePalette>),
                    new ActionSheetItem("light blue", false, AppColorPaletteExtensions.Set<LightBluePalette>),
                    new ActionSheetItem("dark", false, AppColorPaletteExtensions.Set<LightBluePalette>),
                    new ActionSheetItem("system", false, () => AppColorPaletteExtensions.ClearPreferred())
                );
                _actionSheetInteraction.Raise(actionSheet);
            }));

            // With the crash button enabled, "Log Exception" and "Crash" are placed ahead of the
            // common items. Otherwise the same thirteen items appear in the same order.
            if (AppConfig.ShowCrashButton)
            {
                ItemViewModels = new MvxObservableCollection<SettingsItemViewModel>(new List<SettingsItemViewModel>()
                {
                    new SettingsItemViewModel("Log Exception", "chevron-right", TestLogCommand),
                    new SettingsItemViewModel("Crash", "chevron-right", CrashAppCommand),
                    _vibeOnboardingItem,
                    _vrOnboardingItem,
                    _bullseyeOnboardingViewModel,
                    _fenreniaOnboardingItem,
                    _tfOnboardingItem,
                    _alreviaOnboardingItem,
                    _lightningOnboardingItem,
                    _randomBadgeItem,
                    _clearBadgeItem,
                    _queueBadgeChecksItem,
                    _testChallengesItem,
                    _badgesAndChallengesItem,
                    _colorThemeViewItem
                });
            }
            else
            {
                ItemViewModels = new MvxObservableCollection<SettingsItemViewModel>(new List<SettingsItemViewModel>()
                {
                    _vibeOnboardingItem,
                    _vrOnboardingItem,
                    _bullseyeOnboardingViewModel,
                    _fenreniaOnboardingItem,
                    _tfOnboardingItem,
                    _alreviaOnboardingItem,
                    _lightningOnboardingItem,
                    _randomBadgeItem,
                    _clearBadgeItem,
                    _queueBadgeChecksItem,
                    _testChallengesItem,
                    _badgesAndChallengesItem,
                    _colorThemeViewItem
                });
            }
        }
        public MvxObservableCollection<SettingsItemViewModel> ItemViewModels
        {
            get => _itemViewModels;
            // SetProperty raises a change notification, so replacing the whole collection in setup
            // refreshes any bound list.
            set => SetProperty(ref _itemViewModels, value);
        }

        /// <summary>
        /// The item must not be null, because its Command is read without a check. An item with no
        /// command is ignored. Async commands are awaited, so this command's task covers their full
        /// run, while synchronous commands are executed with a null parameter.
        /// </summary>
        public IMvxAsyncCommand<SettingsItemViewModel> ItemSelectedCommand => new MvxAsyncCommand<SettingsItemViewModel>(async item =>
        {
            if (item.Command == null) return;
            if (item.Command is IMvxAsyncCommand asyncCommand)
            {
                await asyncCommand.ExecuteAsync();
            }
            else
            {
                item.Command.Execute(null);
            }
        });
        


        /// <summary>
        /// Loads the user's highest badges and marks each as unseen, so listeners treat them as
        /// newly earned. It then publishes one BadgeEarnedMessage mapping each badge to the themed
        /// experience for its brand. A failed or empty result publishes nothing, and badges that
        /// compare as equal would make ToDictionary throw.
        /// </summary>
        private IMvxCommand ShowEarnedBadgesCommand => new MvxCommand(() =>
        {
            var userBadgeService = Mvx.IoCProvider.Resolve<UserBadgeDataService>();
            var badgesResult = userBadgeService.GetAllMaxBadges();

            if (badgesResult.Success && badgesResult.Payload?.Any() == true)
            {
                foreach (var badge in badgesResult.Payload)
                {
                    badge.Seen = false;
                }
                var messenger = Mvx.IoCProvider.Resolve<IMvxMessenger>();
                messenger.Publish(new BadgeEarnedMessage(this, badgesResult.Payload.ToDictionary(i => i, i => ThemedExperienceData.ThemedExperienceForBrand(i.Brand))));
            }
        });

        public IMvxAsyncCommand ShowAcknowledgementsCommand => new MvxAsyncCommand(ShowViewModelAsync<AcknowledgementsViewModel>);

        /// <summary>
        /// The exception is thrown and caught, so it carries a real stack trace when it reaches the
        /// logging service, and the app keeps running.
        /// </summary>
        public IMvxCommand TestLogCommand => new MvxCommand(() =>
        {
            try
            {
                // Throw a test exception
                throw new Exception("Test logging exception");
            }
            catch (Exception e)
            {
                LoggingService.LogException(e);
            }
        });

        /// <summary>
        /// Nothing catches this exception, so it leaves the command's Execute and takes down the
        /// app. Its own exception type sets this crash apart from others by type name.
        /// </summary>
        public IMvxCommand CrashAppCommand => new MvxCommand(() =>
        {
            throw new CrashTheAppException("TEST CRASH GENERATED FROM MORE PAGE");
        });

        /// <summary>
        /// The upload runs only when the prompt returns exactly "Upload". A failed result and a
        /// thrown exception both show ErrorTitle with the reason.
        /// </summary>
        public IMvxAsyncCommand UploadDeviceLogsCommand => new MvxAsyncCommand(async () =>
        {
            try
            {
                var choice = await ShowPrompt("Are you sure?", "Uploading a copy of your device logs to ZALDEVAN is generally used as a troubleshooting method by our customer service team. Please only upload if you've been asked by an ZALDEVAN representative to do so.", "Upload", "Cancel");
                if (choice == "Upload")
                {
                    var uploadResult = await _devicesService.UploadDeviceLogs();
                    if(uploadResult.Failure)
                    {
                        await ShowAcknowledgement(ErrorTitle, $"Error uploading device logs: {uploadResult.FailureMessage}");
                    }
                    else
                    {
                        await ShowAcknowledgement("Success", "Device logs uploaded successfully.");
                    }
                }
            }
            catch (Exception e)
            {
                await ShowAcknowledgement(ErrorTitle, $"Error uploading device logs: {e.Message}");
            }
        });

        public IMvxAsyncCommand ViewUnsyncedDataCommand => new MvxAsyncCommand(ShowViewModelAsync<UnsyncedDataViewModel>);

        /// <summary>
        /// Generic over the themed-experience data type, which must have a parameterless
        /// constructor. The navigation adapter is resolved when the command runs. GetType() passes
        /// this view model's runtime type to the adapter along with the source.
        /// </summary>
        public IMvxAsyncCommand ProductOnboardingDemoCommand<T>(ThemedExperienceNavigationSource source) where T : ThemedExperienceData, new() => new MvxAsyncCommand(
            async(cancellationToken)=>
            {
                var adapter = Mvx.IoCProvider.Resolve<BrandedOnboardingNavigationAdapter>();
                await adapter.StartOnboardingNavigation<T>(source, GetType());
            }
        );

        private class CrashTheAppException : Exception
        {
            public CrashTheAppException(string message) : base(message) { }
        }

        
        /// <summary>
        /// Works from the challenges the user takes part in. A failed lookup shows the failure
        /// message and stops there.
        /// </summary>
        private IMvxAsyncCommand ShowCompletedChallengesCommand => new MvxAsyncCommand(async () =>
        {
            var challengesResult = _challengeDataService.GetParticipatingChallenges();
            
            if (challengesResult.Failure)
            {
                await ShowAcknowledgement("Error", $"Failed to get challenges: {challengesResult.FailureMessage}");
                return;
            }

            var participations = challengesResult.Payload;
            // The null-conditional drops both null participations and ones whose Completed is
            // null. For example, the entries [null, {Completed = null}, {Completed = set}] leave
            // one completed challenge.
            var completedChallenges = participations
                .Where(p => p?.Completed != null)
                .ToList();

            if (completedChallenges.Any() == false)
            {
                await ShowAcknowledgement("No Completed Challenges", "Go catch some fish!");
                return;
            }
            // The acknowledgement is awaited before publishing, so listeners receive the
            // ChallengeCompletedMessage only after the user dismisses the count dialog.
            await ShowAcknowledgement("Publishing...", $"{completedChallenges.Count} challenges completed");
            _messenger.Publish(new ChallengeCompletedMessage(this, completedChallenges));
        });
    }
}
