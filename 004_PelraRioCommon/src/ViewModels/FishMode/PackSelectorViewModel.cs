/*
 * Lets the user pick which stored packs are active. Prepare loads every pack from the repository,
 * sorts the packs by name and builds one list item per pack, flagging an item when its Id appears
 * in the incoming list. Tapping an item only shows its notes. On close, the packs of the items
 * whose Enabled is true go back to the caller in the navigation result, so Prepare has to run
 * first to fill Packs.
 */
using PelraRio.Common.Extensions;
using PelraRio.Common.Models.Navigation.Results;
using PelraRio.Common.ViewModels.FishMode.ListItems;
using PelraRio.LocalStorage.Models.Packs;
using PelraRio.LocalStorage.Repository;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using System;
using System.Threading.Tasks;
using System.Linq;
using System.Collections.Generic;

namespace PelraRio.Common.ViewModels.FishMode
{
    public class PackSelectorViewModel : ViewModelBase, IMvxViewModel<List<Pack>, PackSelectorNavigationResult>
    {
        /// <summary>
        /// Lazy, so the command is built once, on the first read of PackSelectedCommand.
        /// </summary>
        private Lazy<IMvxAsyncCommand<WaypointPackViewModel>> _packSelectedCommand;
        private MvxObservableCollection<WaypointPackViewModel> _packs = new MvxObservableCollection<WaypointPackViewModel>();

        private bool _showEmptyState;
        private PackRepository _packRepository;

        public IMvxAsyncCommand<WaypointPackViewModel> PackSelectedCommand => _packSelectedCommand.Value;
        public TaskCompletionSource<object> CloseCompletionSource { get; set; }

        public MvxObservableCollection<WaypointPackViewModel> Packs { get => _packs; set => SetProperty(ref _packs, value); }
        public bool ShowEmptyState { get => _showEmptyState; set => SetProperty(ref _showEmptyState, value); }
        public string NoPacksBody => "Waypoint and Intelligence Packs you own will appear here.";

        public PackSelectorViewModel(PackRepository packRepository)
        {
            _packRepository = packRepository ?? throw new ArgumentNullException(nameof(packRepository));

            _packSelectedCommand = new Lazy<IMvxAsyncCommand<WaypointPackViewModel>>(() => new MvxAsyncCommand<WaypointPackViewModel>(vm => ShowPackNotes(vm)));
        }
        /// <summary>
        /// The incoming list only decides which items start flagged, because the items themselves
        /// always come from the repository. A pack in the parameter that the repository lacks
        /// therefore gets no item. Example: the repository holds B, A and C, and the parameter
        /// holds A's Id, so the list is A flagged, then B and C unflagged.
        /// </summary>
        public void Prepare(List<Pack> parameter)
        {
            var allPacks = _packRepository.GetAll();
            // A failed read returns before anything is added, leaving Packs empty and
            // ShowEmptyState false.
            if (allPacks.Failure) return;

            if (!allPacks.Payload.Any())
            {
                ShowEmptyState = true;
                return;
            }

            var orderedPacks = allPacks.Payload.OrderBy(p => p.Name);
            // True for both a null and an empty parameter, and in that case every item starts
            // unflagged.
            if (parameter?.Any() != true)
            {
                Packs.AddRange(orderedPacks.Select(p => new WaypointPackViewModel(p, false)));
            }
            else
            {
                foreach (var pack in orderedPacks)
                {
                    // Matching is by Id, so the parameter may hold different Pack instances from
                    // the repository, and duplicate Ids in it still give one item per pack.
                    Packs.Add(new WaypointPackViewModel(pack, parameter.Any(p => p.Id == pack.Id)));
                }
            }
        }

        private async Task ShowPackNotes(WaypointPackViewModel item)
        {
            // Items with blank notes do nothing when tapped.
            if (!string.IsNullOrWhiteSpace(item.Notes))
            {
                await ShowAcknowledgement(item.Name, item.Notes);
            }
        }

        /// <summary>
        /// The selection keeps the name order of Packs and is an empty list when no item is
        /// enabled.
        /// </summary>
        protected override Task CloseAsync()
        {
            return NavigationService.Close(this, new PackSelectorNavigationResult(Packs.Where(p => p.Enabled).Select(p => p.Pack).ToList()));
        }
    }
}
