using JalvoTro.Shared;
using PelraRio.Common.Models.Navigation.Bundles;
using PelraRio.Common.Models.Navigation;
using MvvmCross.Commands;
using MvvmCross.Navigation.EventArguments;
using MvvmCross.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Esri.ArcGISRuntime.Mapping;
using MvvmCross;
using PelraRio.Common.Services.Data;
using PelraRio.Common.Models.Enums;
using PelraRio.Common.Extensions;
using PelraRio.Common.Attributes;
using PelraRio.Common.ViewModels.FishMode.ListItems.MapLayers;
using OxyPlot.Axes;
using JalvoTro.Web.Api.Models;
using PelraRio.Common.Models.Navigation.PresentationHints;
using PelraRio.Common.ViewModels.Purchasing;
using PelraRio.Common.Models.Navigation.Results;

namespace PelraRio.Common.ViewModels.FishMode
{
    /// <summary>
    /// Picker for which waypoint types show on the map. It takes the currently shown types and
    /// closes with the types left switched on.
    /// </summary>
    public class HistoricWaypointSelectorViewModel : ViewModelBase, IMvxViewModel<List<WaypointType>, HistoricWaypointSelectorNavigationResult>, IMvxViewModelResult<HistoricWaypointSelectorNavigationResult>
    {
        public TaskCompletionSource<object> CloseCompletionSource { get; set; }

        /// <summary>
        /// All waypoint items on this list
        /// </summary>
        public List<HistoricWaypointItem> WaypointItems { get; private set; }

        /// <summary>
        /// The waypoints that have been selected
        /// </summary>
        private IEnumerable<WaypointType> SelectedWaypointTypes 
            => WaypointItems.Where(i => i.WaypointType.HasValue && i.WaypointOn).Select(i => i.WaypointType.Value);

        /// <summary>
        /// A field for the waypoint item toggled command
        /// </summary>
        private IMvxCommand<HistoricWaypointItem> _waypointItemToggledCommand;

        /// <summary>
        /// Command for each waypoint item toggled
        /// </summary>
        public IMvxCommand<HistoricWaypointItem> WaypointItemToggledCommand => _waypointItemToggledCommand ??
            (_waypointItemToggledCommand = new MvxCommand<HistoricWaypointItem>(OnWaypointItemToggledCommand));

        /// <summary>
        /// Prepares this view with data. All of the waypoint types 
        /// will be added to the view and the preselected ones
        /// will be selected on this list
        /// </summary>
        public void Prepare(List<WaypointType> preselectedWaypoints)
        {
            // Construct the display list
            ConstructSubViewModelList(preselectedWaypoints);
        }


        /// <summary>
        /// Constructs the entire display list of items
        /// </summary>
        private void ConstructSubViewModelList(List<WaypointType> preselectedPins)
        {
            List<WaypointType> allPins = new List<WaypointType>();

            // Every WaypointType value is listed except the ones whose name contains "Trip", so
            // adding an enum value makes it appear here unless its name has that word. A name
            // listed already (the alias FishCaught, UserGearChange's "Gear Change") is listed once.
            foreach (WaypointType waypointType in Enum.GetValues(typeof(WaypointType)))
            {
                if (waypointType.ToString().Contains("Trip") || allPins.Any(p => p.GetDescription() == waypointType.GetDescription()))
                    continue;

                allPins.Add(waypointType);
            }

            List<HistoricWaypointItem> items = new List<HistoricWaypointItem>();

            foreach (WaypointType type in allPins)
            {
                // An item starts on only if its type is in the preselected list. Duplicates in
                // that list do no harm, because Any is used.
                items.Add(new HistoricWaypointItem(HistoricWaypointsListItemType.WaypointType, type, preselectedPins.Any(i => i == type), null));
            }

            // The list is sorted by display name before the toggle-all entry is added, so that
            // entry stays at index 0 and is never sorted.
            items = items.OrderBy(i => i.Name).ToList();

            // Add a select all option
            HistoricWaypointItem toggleAllItem = new HistoricWaypointItem(HistoricWaypointsListItemType.ToggleAll, null, preselectedPins.Count == allPins.Count, "Toggle All");

            // Insert at top of the list
            items.Insert(0, toggleAllItem);

            // The starting state of toggle-all is recomputed from the real items. A count match
            // alone is wrong when the preselected list holds duplicates or trip types.
            WaypointItems = items;

            // Recalculate the toggle all option from the state of the other items
            SetAllToggleOption();
        }

        public override void ViewDestroy(bool viewFinishing = true)
        {
            // The close result is only cancelled when the view is finishing and the task is still
            // pending, so a finished close is never overwritten.
            if (viewFinishing && CloseCompletionSource != null && !CloseCompletionSource.Task.IsCompleted && !CloseCompletionSource.Task.IsFaulted)
            {
                CloseCompletionSource?.TrySetCanceled();
            }

            base.ViewDestroy(viewFinishing);
        }

        protected override async Task CloseAsync()
        {
            // The result holds only the typed items that are on, so the toggle-all entry never
            // reaches the caller.
            await base.NavigationService.Close(this, new HistoricWaypointSelectorNavigationResult(this.SelectedWaypointTypes));
        }

        /// <summary>
        /// Fires when a waypoint has been selected or deselected
        /// </summary>
        private void OnWaypointItemToggledCommand(HistoricWaypointItem item)
        {
            // Every tap flips the tapped item first. For toggle-all, that new value is then pushed
            // to every other item.
            item.WaypointOn = !item.WaypointOn;

            // This was the toggle all option, set all other types to match it
            if (!item.WaypointType.HasValue)
            {
                foreach (HistoricWaypointItem waypointItem in WaypointItems.Where(i => i != item))
                {
                    waypointItem.WaypointOn = item.WaypointOn;
                }
            }

            // This runs after every tap, so switching off a single type also clears toggle-all,
            // and switching the last one on sets it again.
            SetAllToggleOption();
        }

        /// <summary>
        /// Sets the toggle all option based on state
        /// </summary>
        private void SetAllToggleOption()
        {
            // The toggle-all entry is the only item without a WaypointType. This needs
            // ConstructSubViewModelList to have run first, or WaypointItems is null.
            var allItem = WaypointItems.FirstOrDefault(i => !i.WaypointType.HasValue);

            allItem.WaypointOn = false;
            // If there is anything that isn't enabled, then it cannot be the top
            if (WaypointItems.Any(i => i.WaypointType.HasValue && !i.WaypointOn))
            {
                allItem.WaypointOn = false;
                return;
            }

            allItem.WaypointOn = true;
        }

        public string SelectPacksText
        {
            get
            {
                return "Packs";
            }
        }
    }
}
