/*
 * Offers the fishing methods from the method data service as a single-choice list. Each item's
 * command calls SelectMethod with its own method, or with null if it is already selected, so a
 * second tap deselects it. SelectMethod sets the flag on items whose Id matches, clears the others
 * and raises SelectedTripMethodChanged. SelectedTripMethod is computed from the item flags rather
 * than stored. ClearSelection resets the flags without raising the event.
 */
using PelraRio.Common.ServiceDefinition;
using PelraRio.Common.Services.Data;
using PelraRio.Common.ViewModels.Base;
using PelraRio.Domain;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using System;
using System.Linq;

namespace PelraRio.Common.ViewModels.Common
{
    public class MethodSelectionViewModel : MvxViewModel
    {
        private readonly MvxObservableCollection<TripMethodItemViewModel> _tripMethodItemViewModels = new MvxObservableCollection<TripMethodItemViewModel>();

        protected readonly MethodDataService _methodDataService = Mvx.IoCProvider.Resolve<MethodDataService>();

        public bool IsTripMethodSelected => SelectedTripMethod != null;

        /// <summary>
        /// Set by callers; nothing in this class updates it.
        /// </summary>
        public bool IsTripMethodChanged { get; set; }

        /// <summary>
        /// Returns the first selected item's method, or null when none is selected.
        /// </summary>
        public Method SelectedTripMethod => TripMethodItemViewModels.Where(x => x.IsSelected).FirstOrDefault()?.Method;

        public MvxObservableCollection<TripMethodItemViewModel> TripMethodItemViewModels => _tripMethodItemViewModels;

        public MethodSelectionViewModel()
        {
            // Loaded synchronously in the constructor; on failure the list stays empty and nothing
            // can be selected.
            ServiceResult<Method[]> methodResults = _methodDataService.GetMethods();

            if (methodResults.Success)
            {
                TripMethodItemViewModels.AddRange(
                    methodResults.Payload.Select(
                        m => new TripMethodItemViewModel(
                                                        m,
                                                        new MvxCommand<TripMethodItemViewModel>(
                                                            item => {
                                                                // Passing null when the item is already selected
                                                                // turns a repeated tap into a deselect.
                                                                SelectMethod(item.IsSelected ? null : item.Method);
                                                            }
                                                        )
                                                    )
                    )
                );
            }
        }

        public event EventHandler SelectedTripMethodChanged;

        internal void SelectMethod(Method method)
        {
            foreach (TripMethodItemViewModel tripMethodItemViewModel in TripMethodItemViewModels)
            {
                // The comparison is by Id rather than by reference, so a Method instance from
                // elsewhere with the same Id still selects the matching item.
                if (tripMethodItemViewModel.Method.Id == method?.Id)
                {
                    tripMethodItemViewModel.IsSelected = true;
                }
                else
                {
                    tripMethodItemViewModel.IsSelected = false;
                }
            };

            SelectedTripMethodChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Unlike SelectMethod, this raises no SelectedTripMethodChanged, so listeners are not told
        /// about the reset.
        /// </summary>
        internal void ClearSelection()
        {
            var selectedItem = TripMethodItemViewModels.Where(x => x.IsSelected);

            foreach (var item in selectedItem)
            {
                item.IsSelected = false;
            }
        }
    }
}
