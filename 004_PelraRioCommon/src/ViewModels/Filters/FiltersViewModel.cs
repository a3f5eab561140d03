/*
 * Drives the filters screen. Prepare seeds the mode, method, privacy, participant and
 * body-of-water pickers from an incoming FilterSelection and records those values as baselines.
 * Handlers wired in Initialize compare each picker with its baseline to set per-picker changed
 * flags. FieldsChanged combines those flags with the body-of-water flag and a participant
 * comparison. Apply returns a FilterSelection, or null when nothing is selected, and closing any
 * other way asks whether to save when something changed.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using Newtonsoft.Json;
using JalvoTro.Shared.Enums;
using PelraRio.Common.ViewModels.BodyOfWater;
using PelraRio.Common.Services.Data;
using PelraRio.Common.ViewModels.Common;
using PelraRio.Common.ViewModels.Profile;
using PelraRio.Common.Models.Interaction;
using PelraRio.Common.Extensions;

namespace PelraRio.Common.ViewModels.Filters
{
    public class FiltersViewModel: ViewModelBase,
        IMvxViewModel<FilterSelection, FilterSelection>
    {
        private BodyOfWaterItemModel _selectedBodyOfWater;

        public string PageTitle => "Filters";
        public string ClearFilterButtonTitle => "Clear Filters";
        public string ApplyFilterButtonTitle => "Apply Filters";
        public ModeSelectionViewModel ModeSelectionViewModel { get; } = new ModeSelectionViewModel(true);
        public MethodSelectionViewModel MethodSelectionViewModel { get; } = new MethodSelectionViewModel();
        public FishingWithSelectionViewModel FishingWithSelectionViewModel { get; } = new FishingWithSelectionViewModel();
        public PrivacySelectionViewModel PrivacySelectionViewModel { get; } = new PrivacySelectionViewModel(false);
        /// <summary>
        /// Participants are compared to the baseline in order, after the logged-in user's own entry
        /// is excluded, so the same people in another order count as a change. If
        /// FishingWithSelectionViewModel is null the comparison yields null, which is not false, so
        /// it adds no change.
        /// </summary>
        private bool FieldsChanged => ModeSelectionViewModel.IsTripModeChanged || MethodSelectionViewModel.IsTripMethodChanged || PrivacySelectionViewModel.IsTripPrivacyChanged
                                      || SelectedbodyOfWaterChanged
                                      || (FishingWithSelectionViewModel?.Participants.Where(p => p.UserId != new Guid(LoginManager.UserId)).SequenceEqual(PreviousProfileImageViewModels) == false);
        
        /// <summary>
        /// These baselines are recorded by Prepare and reset by ClearFiltersCommand, and the change
        /// handlers and FieldsChanged compare the pickers against them.
        /// </summary>
        private PelraRio.Domain.Method PreviousSelectedMethod { get; set; }
        private Permissions? PreviousSelectedTripPrivacyMode { get; set; }
        private TripMode? PreviousSelectedTripMode { get; set; }
        private ProfileImageViewModel[] PreviousProfileImageViewModels { get; set; }

        /// <summary>
        /// Clears every picker and the body of water, then moves the baselines to the cleared state
        /// and forces the three picker flags false, so the cleared pickers compare as unchanged.
        /// </summary>
        public IMvxCommand ClearFiltersCommand => new MvxCommand(() =>
        {
            ModeSelectionViewModel.ClearSelection();
            PrivacySelectionViewModel.ClearSelection();
            MethodSelectionViewModel.ClearSelection();
            FishingWithSelectionViewModel.ClearSelection();
            SelectedBodyOfWater = null;
            
            
            PreviousProfileImageViewModels = Array.Empty<ProfileImageViewModel>();
            PreviousSelectedMethod = new PelraRio.Domain.Method();
            PreviousSelectedTripMode = null;
            PreviousSelectedTripPrivacyMode = null;
            ModeSelectionViewModel.IsTripModeChanged = MethodSelectionViewModel.IsTripMethodChanged = PrivacySelectionViewModel.IsTripPrivacyChanged = false;
        });
        public IMvxCommand ApplyFiltersCommand => new MvxCommand(async () =>
        {
            FilterSelection result = null;
            // The last participant entry is dropped before the array is built; CloseAsync likewise
            // treats a participant count of one as having no participants.
            FishingWithSelectionViewModel.Participants.Remove(FishingWithSelectionViewModel.Participants
                ?.LastOrDefault());
            // When nothing is selected, result stays null, so the caller receives null, meaning no
            // filters, rather than an empty FilterSelection.
            if (MethodSelectionViewModel.IsTripMethodSelected || ModeSelectionViewModel.IsTripModeSelected ||
                PrivacySelectionViewModel.IsTripPrivacySelected ||
                FishingWithSelectionViewModel.IsFishingWithSelected ||
                SelectedBodyOfWater != null)
            {

                result = new FilterSelection(
                    MethodSelectionViewModel.SelectedTripMethod,
                    PrivacySelectionViewModel.SelectedPermission,
                    ModeSelectionViewModel.SelectedTripMode,
                    FishingWithSelectionViewModel.Participants.SafeToArray(),
                selectedBodyOfWater: SelectedBodyOfWater);
            }

            await NavigationService.Close(this, result);
        });
        public TaskCompletionSource<object> CloseCompletionSource { get; set; }
        /// <summary>
        /// Opens the body-of-water selector in logbook mode with the current choice preselected. It
        /// then sets SelectedbodyOfWaterChanged if the returned water differs from the current one;
        /// this command only ever sets that flag and never clears it.
        /// </summary>
        public IMvxAsyncCommand SelectBodyOfWaterCommand => new MvxAsyncCommand(async () =>
        {

            // Because this is a constant true, the OR below sets the flag whenever both waters
            // exist and their ids differ.
            const bool waterConditionsChanged = true;

            var parameters = new BodyOfWaterSelectorParams()
            {
                SelectionMode = BodyOfWaterSelectorParams.SelectionModes.FromLogbook,
                SelectedBodyOfWater = SelectedBodyOfWater
            };

            var newSelectionResult = await this.ShowViewModelForResult<SelectBodyOfWaterViewModel, BodyOfWaterSelectorParams, BodyOfWaterSelection>(parameters);
            //If anothe method has not returned this property will be null. indicates the user has cancelled the navigation
            if (newSelectionResult == null)
            {
                return;
            }

            var newSelection = newSelectionResult.SelectedBodyOfWater;

            //if both are null, equals
            //If one is null the wates are not equal
            if (newSelection == null && SelectedBodyOfWater != null || newSelection != null && SelectedBodyOfWater == null)
            {
                SelectedbodyOfWaterChanged = true;
            }
            else
            {
                //Selection has been made
                if (newSelection?.Id != SelectedBodyOfWater?.Id)
                {
                    SelectedbodyOfWaterChanged |= waterConditionsChanged;
                }
            }

            //Do this at the end
            SelectedBodyOfWater = newSelection;

        }, null);

        private bool SelectedbodyOfWaterChanged { get; set; }

        /// <summary>
        /// Private, so only this class sets it; each set also re-raises the display name and the
        /// selected flag, which both derive from it.
        /// </summary>
        private BodyOfWaterItemModel SelectedBodyOfWater
        {
            get => _selectedBodyOfWater;
            set
            {
                SetProperty(ref _selectedBodyOfWater, value);
                RaisePropertyChanged(nameof(BodyOfWaterDisplayName));
                RaisePropertyChanged(nameof(IsBodyOfWaterSelected));
            }
        }

        public string BodyOfWaterDisplayName => SelectedBodyOfWater?.Name ?? string.Empty;

        public bool IsBodyOfWaterSelected =>
            !string.IsNullOrWhiteSpace(BodyOfWaterDisplayName);

        /// <summary>
        /// MvvmCross calls Prepare before Initialize, so these selections are made before the
        /// change handlers are attached and do not flag changes. Each assignment stores the
        /// incoming value as the baseline and hands the same value to the picker; a null parameter
        /// gives null baselines and an empty participant array.
        /// </summary>
        public void Prepare(FilterSelection parameter)
        {
            MethodSelectionViewModel.SelectMethod(PreviousSelectedMethod = parameter?.Method);
            PrivacySelectionViewModel.SelectPermission(PreviousSelectedTripPrivacyMode = parameter?.Permissions);
            ModeSelectionViewModel.SelectMode(PreviousSelectedTripMode = parameter?.TripMode);
            FishingWithSelectionViewModel.SelectParticipants(PreviousProfileImageViewModels = parameter?.ProfileImageViewModels.SafeToArray() ?? Array.Empty<ProfileImageViewModel>());
            SelectedBodyOfWater = parameter?.SelectedBodyOfWater;
        }

        public override async Task Initialize()
        {
            await base.Initialize();

            MethodSelectionViewModel.SelectedTripMethodChanged += MethodSelectionViewModel_SelectedTripMethodChanged;
            PrivacySelectionViewModel.SelectedTripPrivacyModeChanged += PrivacySelectionViewModel_SelectedTripPrivacyModeChanged;
            ModeSelectionViewModel.SelectedTripModeChanged += ModeSelectionViewModel_SelectedTripModeChanged;
        }

        private void ModeSelectionViewModel_SelectedTripModeChanged(object sender, EventArgs e)
        {
            // Picking a mode other than the baseline sets the flag, and picking the baseline mode
            // again clears it.
            ModeSelectionViewModel.IsTripModeChanged = ModeSelectionViewModel.SelectedTripMode != PreviousSelectedTripMode;
        }

        private void PrivacySelectionViewModel_SelectedTripPrivacyModeChanged(object sender, EventArgs e)
        {
            PrivacySelectionViewModel.IsTripPrivacyChanged = PrivacySelectionViewModel.SelectedPermission != PreviousSelectedTripPrivacyMode;
        }

        private void MethodSelectionViewModel_SelectedTripMethodChanged(object sender, EventArgs e)
        {
            // Methods are compared by Name, so distinct instances with the same name count as
            // unchanged.
            MethodSelectionViewModel.IsTripMethodChanged = MethodSelectionViewModel.SelectedTripMethod?.Name != PreviousSelectedMethod?.Name;
        }

        /// <summary>
        /// Called when you want to close the view model. This could be because of a navigation event or an UI event (like tapping the close button).
        /// </summary>
        /// <returns>Task to close the viewmodel.</returns>
        protected override async Task CloseAsync()
        {

            //*Cancel clicked
            if (FieldsChanged)
            {
                //Raise interaction
                //raise interaction
                var message = $"Save Changes?";

                var action = new PromptAction(
                    message,
                    "",
                    PromptAction.Button.Yes.ToName(),
                    PromptAction.Button.No.ToName(),
                    answer =>
                    {
                        if (answer == PromptAction.Button.Yes.ToName())
                        {
                            //Apply the filters
                            ApplyFiltersCommand.Execute(null);
                        }
                        else if (answer == PromptAction.Button.No.ToName())
                        {
                            //Clear the view model, and null the inputs
                            NavigationService.Close(this);
                        }


                    },
                    PromptAction.Button.Cancel.ToName());

                _promptInteraction.Raise(action);
            }
            else
            {
                //*Close with no results!
                //If there are no changes AND no participants is a result!
                //We have to clear the result!
                //Ensure that this cancels all of the filters
                if (ModeSelectionViewModel.SelectedTripMode == null &&
                    MethodSelectionViewModel.SelectedTripMethod == null &&
                    PrivacySelectionViewModel.SelectedPermission == null &&
                    FishingWithSelectionViewModel.Participants.Count == 1)
                {
                    await NavigationService.Close(this, (FilterSelection)null);
                }
                else
                {
                    //default close method
                    await NavigationService.Close(this);
                }
            }



        }
    }

}
