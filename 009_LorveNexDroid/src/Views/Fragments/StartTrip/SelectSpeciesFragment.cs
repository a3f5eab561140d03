/*
 * Shows a species picker with fresh-water and salt-water tabs, each a child list fragment swapped
 * into one container. Subspecies are loaded synchronously when the view is created, grouped by
 * species name into header and row items, and written into both children's lists. On each text
 * change, the search box rebuilds those groupings from the stored subspecies and hands them to the
 * children. Tab taps, fragment transactions and back stack changes all update _ShowingFreshWater,
 * and the button colours follow it so the highlighted tab matches the list on screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.OS;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using PelraRio.Common.ServiceDefinition.Data;
using MvvmCross;
using Android.Graphics;
using PelraRio.Common.ViewModels.FishMode.CatchFish;
using PelraRio.Common.ViewModels.FishMode.StartTrip;
using PelraRio.Domain;
using AndroidX.Fragment.App;
using LorveNex.Droid.Views.Fragments.SelectSpecies;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using Android.Text;

namespace LorveNex.Droid.Views.Fragments.StartTrip
{
    [MvxFragmentPresentation(
        typeof(StartTripContainerViewModel),
        Resource.Id.start_trip_fragment_container,
        true)]
    [MvxFragmentPresentation(
        typeof(CatchFishContainerViewModel),
        Resource.Id.catch_fish_fragment_container,
        true)]
    public class SelectSpeciesFragment : FragmentBase<SelectSpeciesViewModel>
    {
        private Button freshWaterBtn;
        private Button saltWaterBtn;

        private readonly ISpeciesDataService _speciesDataService = Mvx.IoCProvider.Resolve<ISpeciesDataService>();
        private Color _blackColor = Color.ParseColor("#000000");
        private Color _whiteColor = Color.ParseColor("#FFFFFF");
        /// <summary>
        /// True while the fresh-water child is the one placed in the container; the tab handlers
        /// use it to skip switching to the list already shown.
        /// </summary>
        private bool _ShowingFreshWater;
        private FreshCatch freshCatchFragment;
        private SaltCatch saltCatchFragment;
        /// <summary>
        /// Holds the full, unfiltered set from the last load, so each search query starts from all
        /// entries rather than from the previous result.
        /// </summary>
        private List<SubSpecies> subspeciesList;
        private SearchView searchView;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Both child lists are built once per fragment instance and reused across view
            // recreation, so their grouped lists are cleared before being filled again.
            freshCatchFragment = new FreshCatch(this);
            saltCatchFragment = new SaltCatch(this);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            var view = this.BindingInflate(Resource.Layout.catch_fish_species_list, null);

            freshWaterBtn = view.FindViewById<Button>(Resource.Id.treeSpeciesFreshButton);
            saltWaterBtn = view.FindViewById<Button>(Resource.Id.treeSpeciesSaltButton);

            // Loads synchronously on view creation. On failure nothing is filled, and on a first
            // load subspeciesList stays null, so search does nothing.
            var subspecies = _speciesDataService.GetAllSubSpecies();
            if (subspecies.Success)
                ProcessFishComplete(subspecies.Payload);

            // Runs before the click handlers are attached, so fresh water is the tab on screen
            // each time the view is created; the call commits a replace that goes onto the back
            // stack.
            ShowFreshWater();
            saltWaterBtn.Click += HandleSaltButton;
            freshWaterBtn.Click += HandleFreshButton;
            // Lets the tab highlight follow the list when back navigation pops a tab switch.
            FragmentManager.BackStackChanged += HandleBackStackChanged;

            searchView = view.FindViewById<SearchView>(Resource.Id.species_search_view);
            // The text field inside SearchView is found by looking up the platform resource id
            // from its full name; type and package are null because the name already carries them.
            var searchTextViewId = searchView.Context.Resources.GetIdentifier("android:id/search_src_text", null, null);
            var searchTextView = (EditText)searchView.FindViewById(searchTextViewId);
            searchTextView.AfterTextChanged += (sender, args) =>
            {
                var freshWaterlistItems = new List<SpeciesListItem>();
                // Nothing to filter if the initial load failed and subspeciesList was never set.
                if (subspeciesList == null)
                    return;
                // Matching is a case-insensitive substring test on the subspecies name, while
                // grouping uses the species name. For example, with Trout subspecies Brook and
                // Rainbow and the query "RA", only Rainbow passes, giving a "Trout" header
                // followed by one Rainbow row. An empty query matches every name and restores the
                // full lists.
                var freshWaterSubspecies = subspeciesList.Where(s => s.WaterType == WaterType.FreshWater).ToList();
                var freshWaterAltered = freshWaterSubspecies
                    .Where(s => s.Name.ToLower().Contains(searchTextView.Text.ToLower()))
                    .OrderBy(s => s.Species.Name).GroupBy(s => s.Species.Name);
                if (freshWaterAltered != null)
                {
                    foreach (var newGroup in freshWaterAltered)
                    {
                        // A header item carries the species name and a null subspecies, and each
                        // row under it carries an empty name and the subspecies, which is the same
                        // shape ProcessFishComplete builds.
                        freshWaterlistItems.Add(new SpeciesListItem(newGroup.Key, null));
                        foreach (var sub in newGroup)
                        {
                            freshWaterlistItems.Add(new SpeciesListItem(string.Empty, sub));
                        }
                    }
                }
                freshCatchFragment.HandleSearch(freshWaterlistItems);

                //salt
                var saltWaterlistItems = new List<SpeciesListItem>();
                // Salt water is filtered the same way, so both tabs update on every keystroke,
                // whichever one is on screen.
                var saltWaterSubspecies = subspeciesList.Where(s => s.WaterType == WaterType.SaltWater).ToList();
                var saltWaterAltered = saltWaterSubspecies
                    .Where(s => s.Name.ToLower().Contains(searchTextView.Text.ToLower()))
                    .OrderBy(s => s.Species.Name).GroupBy(s => s.Species.Name);
                if (saltWaterAltered != null)
                {
                    foreach (var newGroup in saltWaterAltered)
                    {
                        saltWaterlistItems.Add(new SpeciesListItem(newGroup.Key, null));
                        foreach (var sub in newGroup)
                        {
                            saltWaterlistItems.Add(new SpeciesListItem(string.Empty, sub));
                        }
                    }
                }
                saltCatchFragment.HandleSearch(saltWaterlistItems);
            };
            // Colours the text black, the hint grey and both icons black, using the same
            // name-based lookup of SearchView's inner views.
            searchTextView.SetTextColor(_blackColor);
            searchTextView.SetHintTextColor(Color.ParseColor("#555555"));
            ChangeIconImageViewColor("android:id/search_mag_icon");
            ChangeIconImageViewColor("android:id/search_close_btn");

            var searchBarId = searchView.Context.Resources.GetIdentifier("android:id/search_edit_frame", null, null);
            var searchBar = searchView.FindViewById(searchBarId);
            searchBar.SetBackgroundResource(Resource.Drawable.search_box_speciallist);

            var closeBtnId = searchView.Context.Resources.GetIdentifier("android:id/search_close_btn", null, null);
            var closeImage = (ImageView)searchView.FindViewById(closeBtnId);
            closeImage.Click += SearchKeyListener;
            return view;
        }

        /// <summary>
        /// Clears the query without submitting it. The text change fires AfterTextChanged with
        /// empty text, which refills both lists, and the soft keyboard is then requested for the
        /// search view.
        /// </summary>
        private void SearchKeyListener(object sender, EventArgs e)
        {
            searchView.SetQuery("", false);
            var inputMethodManager = (InputMethodManager)Activity.GetSystemService(Android.Content.Context.InputMethodService);
            inputMethodManager.ShowSoftInput(searchView, ShowFlags.Implicit);
        }

        /// <summary>
        /// Tints one of SearchView's inner icons, found by its framework id name, black and sets
        /// the tinted drawable back on its image view.
        /// </summary>
        private void ChangeIconImageViewColor(string id)
        {
            var closeImageId = searchView.Context.Resources.GetIdentifier(id, null, null);
            var closeImage = (ImageView)searchView.FindViewById(closeImageId);
            var drawable = closeImage.Drawable;
            drawable.SetTint(_blackColor);
            closeImage.SetImageDrawable(drawable);
        }

        /// <summary>
        /// Detaches the handlers added in OnCreateView, so a recreated view does not gain a second
        /// set and the fragment manager stops calling into the old buttons.
        /// </summary>
        public override void OnDestroyView()
        {
            saltWaterBtn.Click -= HandleSaltButton;
            freshWaterBtn.Click -= HandleFreshButton;
            FragmentManager.BackStackChanged -= HandleBackStackChanged;

            base.OnDestroyView();
        }

        /// <summary>
        /// Re-syncs the tab buttons after the back stack changes, returning early when the flag
        /// already matches or neither child is added. Example: with salt shown the flag is false;
        /// back pops that transaction and restores fresh, so IsAdded is true. That differs from
        /// false, so the flag becomes true and the fresh button turns black with white text.
        /// </summary>
        private void HandleBackStackChanged(object sender, EventArgs e)
        {
            if (freshCatchFragment.IsAdded == _ShowingFreshWater || !(freshCatchFragment.IsAdded || saltCatchFragment.IsAdded))
                return;
            _ShowingFreshWater = freshCatchFragment.IsAdded;
            var active = _ShowingFreshWater ? freshWaterBtn : saltWaterBtn;
            var inactive = _ShowingFreshWater ? saltWaterBtn : freshWaterBtn;
            active.SetBackgroundColor(_blackColor);
            active.SetTextColor(_whiteColor);
            inactive.SetBackgroundColor(_whiteColor);
            inactive.SetTextColor(_blackColor);
        }

        /// <summary>
        /// Clears the existing grouped lists before filling them, so calling it again on the same
        /// children does not repeat entries.
        /// </summary>
        void ProcessFishComplete(IEnumerable<SubSpecies> species)
        {
            // Called from OnCreateView, which already runs on the UI thread, so RunOnUiThread runs
            // this at once and the lists are filled before ShowFreshWater.
            Activity.RunOnUiThread(() =>
            {
                subspeciesList = species.ToList();
                freshCatchFragment.FreshWaterGroupedList.Clear();
                saltCatchFragment.SaltWaterGroupedList.Clear();
                // OrderBy before GroupBy keeps the groups in ascending species-name order, because
                // GroupBy yields groups in order of first appearance.
                var freshWater = subspeciesList.Where(s => s.WaterType == WaterType.FreshWater)
                    .OrderBy(s => s.Species.Name)
                    .GroupBy(s => s.Species.Name);

                foreach (var newGroup in freshWater)
                {
                    freshCatchFragment.FreshWaterGroupedList.Add(new SpeciesListItem(newGroup.Key, null));
                    foreach (var sub in newGroup)
                    {
                        freshCatchFragment.FreshWaterGroupedList.Add(new SpeciesListItem(string.Empty, sub));
                    }
                }

                var saltWater = subspeciesList.Where(s => s.WaterType == WaterType.SaltWater)
                    .OrderBy(s => s.Species.Name)
                    .GroupBy(s => s.Species.Name);

                foreach (var newGroup in saltWater)
                {
                    saltCatchFragment.SaltWaterGroupedList.Add(new SpeciesListItem(newGroup.Key, null));
                    foreach (var sub in newGroup)
                    {
                        saltCatchFragment.SaltWaterGroupedList.Add(new SpeciesListItem(string.Empty, sub));
                    }
                }
            });
        }

        void HandleFreshButton(object sender, EventArgs e)
        {
            // Skips the switch when fresh water is already shown, so repeated taps push no extra
            // transactions onto the back stack.
            if(!_ShowingFreshWater)
            {
                Activity.RunOnUiThread(() =>
                {
                    ShowFreshWater();
                });
            }
        }

        void HandleSaltButton(object sender, EventArgs e)
        {
            // Uses the same guard for salt water and acts only while fresh water is shown.
            if(_ShowingFreshWater)
            {
                Activity.RunOnUiThread(() =>
                {
                    ShowSaltWater();
                });
            }
        }

        void ShowFreshWater()
        {
            freshWaterBtn.SetBackgroundColor(_blackColor);
            freshWaterBtn.SetTextColor(_whiteColor);
            saltWaterBtn.SetBackgroundColor(_whiteColor);
            saltWaterBtn.SetTextColor(_blackColor);

            // AddFragment replaces the other list in the same transaction, so only one child list
            // sits in the container at a time.
            AddFragment(freshCatchFragment);

            _ShowingFreshWater = true;
        }

        void ShowSaltWater()
        {
            saltWaterBtn.SetBackgroundColor(_blackColor);
            saltWaterBtn.SetTextColor(_whiteColor);
            freshWaterBtn.SetBackgroundColor(_whiteColor);
            freshWaterBtn.SetTextColor(_blackColor);

            AddFragment(saltCatchFragment);

            _ShowingFreshWater = false;
        }

        /// <summary>
        /// Replaces whatever is in the subspecies list container with the given child and records
        /// the step on the back stack, so back can undo each tab switch.
        /// </summary>
        private void AddFragment(Fragment fragmentToAdd)
        {
            var freshWaterFragment = FragmentManager.BeginTransaction();
            freshWaterFragment.Replace(Resource.Id.subspecies_list_fragment, fragmentToAdd, "SpeciesFreshWater");
            freshWaterFragment.AddToBackStack(null);
            // Commit schedules the transaction, so the child is attached on a later main-thread
            // pass rather than before this method returns.
            freshWaterFragment.Commit();
        }
    }
}
