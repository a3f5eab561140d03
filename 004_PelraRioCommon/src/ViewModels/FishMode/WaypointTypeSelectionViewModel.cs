using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using JalvoTro.Shared;
using PelraRio.Common.Extensions;
using PelraRio.Common.Models.Interaction;
using PelraRio.Common.Models.Navigation.Bundles;
using PelraRio.Common.Models.Navigation.Results;
using PelraRio.Domain;
using MvvmCross.Commands;
using MvvmCross.ViewModels;

namespace PelraRio.Common.ViewModels.FishMode
{
    /// <summary>
    /// Screen where the angler picks a waypoint type; it closes with the chosen type (plus a name
    /// for custom types), or with null when dismissed.
    /// </summary>
    public class WaypointTypeSelectionViewModel : ViewModelBase, IMvxViewModel<WaypointTypeSelectionBundle, WaypointTypeSelectionNavigationResult>
    {
        private WaypointType[] _excludedTypes;

        /// <summary>
        /// Always excluded, whatever the bundle asks for, so these types never appear in the list:
        /// the trip's own start and end markers are not listed in the trip's details.
        /// </summary>
        private WaypointType[] _defaultExcludedTypes { get; } = new WaypointType[]
        {
            WaypointType.SonarRecording,
            WaypointType.Track,
            WaypointType.StartTrip,
            WaypointType.EndTrip
        };

        public WaypointItem[] WaypointItems { get; private set; }

        private MvxInteraction<TextInputAction> _requestWaypointNameInteraction = new MvxInteraction<TextInputAction>();

        public IMvxInteraction<TextInputAction> RequestWaypointNameInteraction => _requestWaypointNameInteraction;

        private string _pageTitle;

        public string PageTitle
        {
            get => _pageTitle;
            set => SetProperty(ref _pageTitle, value);
        }

        public TaskCompletionSource<object> CloseCompletionSource { get; set; }

        public void Prepare(WaypointTypeSelectionBundle bundle)
        {
            PageTitle = bundle.PageTitle;
            // Union also drops duplicates; the merged set is what FilteredWaypointTypes reads, so
            // this must run before WaypointItems is built.
            _excludedTypes = bundle.ExcludedTypes.Union(_defaultExcludedTypes).SafeToArray();
            WaypointItems = FilteredWaypointTypes.Select(t => new WaypointItem(t)).SafeToArray();
        }

        /// <summary>
        /// Every enum value not excluded that the trip's details can show (it has a waypoint icon),
        /// each once, sorted by its description text rather than by numeric value, so adding an
        /// enum member places it alphabetically in the list.
        /// </summary>
        private List<WaypointType> FilteredWaypointTypes
        {
            get
            {
                var filteredWaypointTypes = new List<WaypointType>();

                //Get all WaypointTypes and remove any from the array that are in the excluded types array.
                var waypointTypes = Enum.GetValues(typeof(WaypointType));
                foreach (WaypointType waypointType in waypointTypes)
                {
                    if (_excludedTypes.Contains(waypointType) || !Waypoint.HasIcon(waypointType) || filteredWaypointTypes.Contains(waypointType))
                        continue;

                    filteredWaypointTypes.Add(waypointType);
                }

                return filteredWaypointTypes.OrderBy(l => l.GetDescription()).ToList();
            }
        }

        public IMvxAsyncCommand<WaypointItem> TypeSelectedCommand => new MvxAsyncCommand<WaypointItem>(OnTypeSelectedCommand);
        private async Task OnTypeSelectedCommand(WaypointItem itemSelected)
        {
            //Check to see if a name is required
            var waypointType = itemSelected.WaypointType;
            // Custom needs a custom name, so the screen stays open until the text prompt
            // returns one.
            if (waypointType == WaypointType.Custom)
            {
                // A blank or whitespace name leaves the screen open without a result; the user can
                // pick again or dismiss.
                async void NameCallback(string name)
                {
                    if (!string.IsNullOrWhiteSpace(name))
                    {
                        var result = new WaypointTypeSelectionNavigationResult(waypointType.Value,
                                                                               name);
                        await NavigationService.Close(this,
                                                      result);
                    }
                }

                var input = new TextInputAction("Custom Waypoint",
                                                "Please name your custom waypoint.",
                                                "Waypoint Name",
                                                TextInputType.Text,
                                                null,
                                                TextFormat.Normal,
                                                "Save")
                {
                    Callback = NameCallback
                };
                // The view answers the prompt through the Callback, so this method returns before
                // any name exists.
                _requestWaypointNameInteraction.Raise(input);
                return;
            }

            var navResult = new WaypointTypeSelectionNavigationResult(waypointType.Value);
            await NavigationService.Close(this, navResult);
        }

        protected override async Task CloseAsync()
        {
            // A null result tells the caller that no type was chosen.
            await NavigationService.Close<WaypointTypeSelectionNavigationResult>(this, null);
        }

        public override void ViewDestroy(bool viewFinishing = true)
        {
            // Only when the view is really finishing, and only if nobody has already completed the
            // source, so that a caller waiting on it is released with a cancellation rather than
            // left hanging.
            if (viewFinishing && CloseCompletionSource != null &&
                !CloseCompletionSource.Task.IsCompleted && !CloseCompletionSource.Task.IsFaulted)
            {
                CloseCompletionSource?.TrySetCanceled();
            }

            base.ViewDestroy(viewFinishing);
        }
    }
}
