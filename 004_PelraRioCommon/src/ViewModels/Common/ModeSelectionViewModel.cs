/*
 * Builds one selectable item per TripMode enum value, in enum order, with single-choice behaviour.
 * SelectMode marks the item matching the given mode, clears the rest and raises
 * SelectedTripModeChanged. A tap on the selected item passes null to deselect it, except for
 * Paddle outside filter mode. SelectedTripMode is derived from the flags, and ClearSelection
 * resets them without the event.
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
    public class ModeSelectionViewModel : MvxViewModel
    {
        public bool IsTripModeSelected => SelectedTripMode.HasValue;

        /// <summary>
        /// Set by callers; nothing in this class updates it.
        /// </summary>
        public bool IsTripModeChanged { get; set; }

        public TripMode? SelectedTripMode => TripModeItemViewModels.Where(x => x.IsSelected).FirstOrDefault()?.TripMode;

        private readonly MvxObservableCollection<TripModeItemViewModel> _tripModeItemViewModels = new MvxObservableCollection<TripModeItemViewModel>();

        public MvxObservableCollection<TripModeItemViewModel> TripModeItemViewModels => _tripModeItemViewModels;

        /// <summary>
        /// isApplyFilter is captured by each item's command closure, so it fixes the Paddle
        /// behaviour for the lifetime of the instance.
        /// </summary>
        public ModeSelectionViewModel(bool isApplyFilter = false)
        {
            foreach (TripMode tripMode in Enum.GetValues(typeof(TripMode)))
            {
                TripModeItemViewModels.Add(
                    new TripModeItemViewModel(
                        tripMode,
                        new MvxCommand<TripModeItemViewModel>(item =>
                        {
                            // Outside filter mode a tap on Paddle always selects it (and reopens the
                            // kayak picker), so it cannot be turned off by tapping it again.
                            if (item.TripMode == TripMode.Paddle && !isApplyFilter)
                            {
                                SelectMode(TripMode.Paddle);
                            } 
                            else
                            {
                                SelectMode(item.IsSelected ? null : item.TripMode);
                            }
                        })
                    )
                );
            }
        }

        public event EventHandler SelectedTripModeChanged;

        internal void SelectMode(TripMode? tripMode)
        {
            foreach (TripModeItemViewModel tripModeItemViewModel in TripModeItemViewModels)
            {
                // Every item holds a concrete mode, so a null argument matches none of them and
                // clears all selections.
                if (tripModeItemViewModel.TripMode == tripMode)
                {
                    tripModeItemViewModel.IsSelected = true;
                }
                else
                {
                    tripModeItemViewModel.IsSelected = false;
                }
            }

            SelectedTripModeChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Raises no SelectedTripModeChanged, unlike SelectMode.
        /// </summary>
        internal void ClearSelection()
        {
            var selectedItem = TripModeItemViewModels.Where(x => x.IsSelected);

            foreach (var item in selectedItem)
            {
                item.IsSelected = false;
            }
        }
    }
}
