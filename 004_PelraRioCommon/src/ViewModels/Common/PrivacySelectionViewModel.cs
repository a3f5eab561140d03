/*
 * Lists every Permissions value as a single-choice item and starts with Private selected. When
 * requireSelection is true, a null request from tapping the selected item is ignored, so one
 * permission stays selected. Otherwise that tap clears all items. SelectedPermission is derived
 * from the flags. ClearSelection bypasses the requirement and raises no event.
 */
using JalvoTro.Shared.Enums;
using PelraRio.Common.ViewModels.Base;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using System;
using System.Linq;

namespace PelraRio.Common.ViewModels.Common
{
    public class PrivacySelectionViewModel : MvxViewModel
    {
        private readonly MvxObservableCollection<TripPrivacyItemViewModel> _tripPrivacyItemViewModels = new MvxObservableCollection<TripPrivacyItemViewModel>();
        /// <summary>
        /// When true, SelectPermission refuses null, so a tap on the selected item cannot leave
        /// nothing chosen.
        /// </summary>
        private bool _requireSelection;

        public bool IsTripPrivacySelected => SelectedPermission.HasValue;

        /// <summary>
        /// Set by callers; nothing in this class updates it.
        /// </summary>
        public bool IsTripPrivacyChanged { get; set; }

        public Permissions? SelectedPermission => TripPrivacyItemViewModels.Where(x => x.IsSelected).FirstOrDefault()?.TripPrivacyMode;

        public MvxObservableCollection<TripPrivacyItemViewModel> TripPrivacyItemViewModels => _tripPrivacyItemViewModels;

        public PrivacySelectionViewModel(bool requireSelection)
        {
            _requireSelection = requireSelection;

            foreach (Permissions permission in Enum.GetValues(typeof(Permissions)))
            {
                TripPrivacyItemViewModels.Add(
                    new TripPrivacyItemViewModel(
                        permission,
                        new MvxCommand<TripPrivacyItemViewModel>(item => SelectPermission(item.IsSelected ? null : item.TripPrivacyMode))
                    )
                );
            }

            // Runs in the constructor before any handler can subscribe, so this initial selection
            // reaches no listener. It applies whether or not a selection is required.
            SelectPermission(Permissions.Private);
        }

        public event EventHandler SelectedTripPrivacyModeChanged;

        internal void SelectPermission(Permissions? tripPrivacyMode)
        {
            // Example: with the flag set and Private selected, tapping Private sends null, and the
            // method returns with Private still selected and no event.
            if (_requireSelection && !tripPrivacyMode.HasValue)
                return;

            foreach (TripPrivacyItemViewModel tripPrivacyItemViewModel in TripPrivacyItemViewModels)
            {
                // A null value matches no item, so with the flag off every item is cleared.
                if (tripPrivacyItemViewModel.TripPrivacyMode == tripPrivacyMode)
                {
                    tripPrivacyItemViewModel.IsSelected = true;
                }
                else
                {
                    tripPrivacyItemViewModel.IsSelected = false;
                }
            }

            SelectedTripPrivacyModeChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Skips the _requireSelection check, so SelectedPermission can become null even when a
        /// selection is required.
        /// </summary>
        internal void ClearSelection()
        {
            var selectedItem = TripPrivacyItemViewModels.Where(x => x.IsSelected);

            foreach (var item in selectedItem) 
            { 
                item.IsSelected = false;
            }
        }
    }
}
