/*
 * Searches the catalogue of lures, vessels, rods, reels and lines by typed text and turns a tapped
 * result into an add-gear navigation. Initialize builds one trie per gear type from each data
 * service, keying every product under each lowercased word of its name. Setting SearchText runs
 * the search at once: up to four words are looked up in every trie, hits are ranked by how many
 * words matched, and SearchResults is rebuilt only when the set of ids has changed. The tries are
 * null until Initialize has run, so SearchText must not be set before then.
 */
using PelraRio.Common.Models.Domain;
using PelraRio.Common.ServiceDefinition.Gear;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PelraRio.Common.Services.Data.Gear;
using System.Windows.Input;
using MvvmCross.Commands;
using PelraRio.Domain.Gear;
using Rod = PelraRio.Domain.Gear.Rod;
using PelraRio.Common.Models.DataStructures;
using PelraRio.Common.Extensions;
using PelraRio.Common.ViewModels.ListItems;
using MvvmCross;
using PelraRio.Common.Models.Enums;
using PelraRio.Common.Models.Interaction;
using PelraRio.Common.Models.Navigation.Bundles;
using PelraRio.Common.Services.Data.Gear.UserGear;
using PelraRio.Domain.UserGear;
using PelraRio.Common.Models.Navigation.Results;
using System.Linq.Expressions;
using MvvmCross.Navigation.EventArguments;
using MvvmCross.ViewModels;
using PelraRio.Common.Adapters;
using Xamarin.Forms;

namespace PelraRio.Common.ViewModels.Gear
{
    public class SearchGearViewModel : ViewModelBase
    {
        #region Services

        private readonly LureDataService _lureDataService;
        private readonly VesselDataService _vesselDataService;
        private readonly RodDataService _rodDataService;
        private readonly ReelDataService _reelDataService;
        private readonly LineDataService _lineDataService;

        #endregion

        #region Adapters

        private readonly AddGearNavigationAdapter _addGearNavigationAdapter;

        #endregion

        public string Title
        {
            get
            {
                return "Search";
            }
        }

        #region ctor

        public SearchGearViewModel(LureDataService lureDataService, VesselDataService vesselDataService, RodDataService rodDataService, ReelDataService reelDataService, LineDataService lineDataService, AddGearNavigationAdapter addGearNavigationAdapter)
        {
            _lureDataService = lureDataService;
            _vesselDataService = vesselDataService;
            _rodDataService = rodDataService;
            _reelDataService = reelDataService;
            _lineDataService = lineDataService;
            _addGearNavigationAdapter = addGearNavigationAdapter;
        }

        #endregion

        #region methods

        public override Task Initialize()
        {
            _lureTrie = CreateTrie(_lureDataService);
            _vesselTrie = CreateTrie(_vesselDataService);
            _rodTrie = CreateTrie(_rodDataService);
            _reelTrie = CreateTrie(_reelDataService);
            _lineTrie = CreateTrie(_lineDataService);

            return base.Initialize();
        }

        #endregion

        private UkkonenTrie<SearchableProduct> _lureTrie;
        private UkkonenTrie<SearchableProduct> _vesselTrie;
        private UkkonenTrie<SearchableProduct> _rodTrie;
        private UkkonenTrie<SearchableProduct> _reelTrie;
        private UkkonenTrie<SearchableProduct> _lineTrie;

        /// <summary>
        /// A failed service result yields an empty trie, so that gear type simply never produces
        /// hits; products with a null or empty name are left out.
        /// </summary>
        private UkkonenTrie<SearchableProduct> CreateTrie(IBrowsableGearProductGearService service)
        {
            var trie = new UkkonenTrie<SearchableProduct>(2);
            var itemsResult = service.GetAllForSearch();
            if (itemsResult.Success)
            {
                var items = itemsResult.Payload.Where(i => !string.IsNullOrEmpty(i.Name));
                foreach (var item in items)
                {
                    // Each word is a separate key, so "Red Spoon" can be found by "red" or by
                    // "spoon"; keys are lowercased to match the lowercased search text.
                    var keys = item.Name.Split(' ');
                    foreach (var key in keys)
                    {
                        trie.Add(key.ToLower(), item);
                    }
                }
            }
            return trie;
        }

        private string _searchText;

        private MvxObservableCollection<ProductMixedGridItemViewModel> _searchResults = new MvxObservableCollection<ProductMixedGridItemViewModel>();

        private void SearchTextChanged(string newText)
        {
            // A null value is treated as empty text, and lowercasing keeps the lookup consistent
            // with the lowercased keys stored by CreateTrie.
            newText = (newText ?? string.Empty).ToLower();
            // Only the first four space-separated words are searched; any further words are
            // ignored.
            var keys = newText.Split(' ').Take(4);
            // Ranks hits by the number of times a product appears across all keys: for "red
            // spoon", a product returned for both words has a count of 2 and sorts ahead of
            // products with a count of 1, and each ServerId is kept once.
            Func<IEnumerable<SearchableProduct>, IEnumerable<SearchableProduct>> selector = (input => input.DistinctBy(i => i.ServerId).Select(i => new { Count = input.Count(a => a.ServerId == i.ServerId), Item = i }).OrderByDescending(i => i.Count).Select(i => i.Item));
            var searchGroups = new Dictionary<Type, UkkonenTrie<SearchableProduct>>()
            {
                { typeof(Lure), _lureTrie },
                { typeof(Vessel), _vesselTrie },
                { typeof(Rod), _rodTrie },
                { typeof(Reel), _reelTrie },
                { typeof(Domain.Gear.Line), _lineTrie }
            };

            var retrievalResults = new Dictionary<Type, IEnumerable<SearchableProduct>>();

            foreach(var searchGroup in searchGroups)
            {
                var results = new List<SearchableProduct>();
                // Hits from every key are pooled before ranking, so the ranking sees each product
                // once per key that matched it.
                foreach (var key in keys)
                    results.AddRange(searchGroup.Value.Retrieve(key));
                retrievalResults.Add(searchGroup.Key, selector(results));
            }

            var ids = SearchResults.Select(i => i.ServerId);
            var newIds = retrievalResults.SelectMany(i => i.Value.Select(f => f.ServerId));

            // The list is rebuilt only if some new id is not shown yet or fewer ids came back;
            // with shown ids {1,2,3} and new ids {1,2}, 2 < 3 forces a rebuild, while the same ids
            // in a new order leave the list as it is.
            if (newIds.Except(ids).Any() || newIds.Count() < ids.Count())
            {
                SearchResults.Clear();

                foreach (var kvp in retrievalResults)
                {
                    // The boolean argument is true only for the rod and vessel groups; the
                    // dictionary key supplies each item's gear type.
                    SearchResults.AddRange(kvp.Value.Select(i => new ProductMixedGridItemViewModel(i.Name, kvp.Key == typeof(Rod) || kvp.Key == typeof(Vessel), i.ImageName, ImageUrlType.Zaldevan, kvp.Key, i.ServerId)));
                }
            }
        }

        public MvxObservableCollection<ProductMixedGridItemViewModel> SearchResults
        {
            get
            {
                return _searchResults;
            }
            set
            {
                SetProperty(ref _searchResults, value);
            }
        }

        public string SearchText
        {
            get
            {
                return _searchText;
            }
            // The search runs on every assignment, including one that repeats the current value,
            // since the result of SetProperty is not checked.
            set
            {
                SetProperty(ref _searchText, value);
                SearchTextChanged(_searchText);
            }
        }

        public IMvxAsyncCommand<ProductMixedGridItemViewModel> SearchItemSelectedCommand
        {
            get
            {
                // A new command is created on each read of the property. Any exception from the
                // adapter is logged with the server id, and the user sees a generic error instead.
                return new MvxAsyncCommand<ProductMixedGridItemViewModel>(async (item) => 
                { 
                    try
                    {                        
                        await _addGearNavigationAdapter.AddGear((int)item.ServerId, this.GetType());
                    }
                    catch (Exception ex)
                    {
                        LoggingService.LogException(ex, $"Failed to add gear from search (server id: {item.ServerId})");
                        await ShowAcknowledgement("Error", $"Failed to add gear.");
                    }
                });
            }
        }
    }
}
