/*
 * Fresh-water tab of the species picker. OnCreate builds a species adapter and click handler
 * against the parent SelectSpeciesFragment's view model, and OnCreateView attaches them to the
 * list view. HandleSearch can swap in a new list at any time, refreshing the adapter only while it
 * exists.
 */
using System.Collections.Generic;
using System.Linq;
using Android.OS;
using AndroidX.Fragment.App;
using Android.Views;
using Android.Widget;
using PelraRio.Common.ViewModels.FishMode.CatchFish;
using LorveNex.Droid.Views.Fragments.StartTrip;
using PelraRio.Domain;

namespace LorveNex.Droid.Views.Fragments.SelectSpecies
{
    public class FreshCatch : global::AndroidX.Fragment.App.Fragment
    {
        SpeciesAdapter fishAdapter;
        SpeciesAdapterClickHandler speciesAdapterClickHandler;
        SelectSpeciesFragment _fragmentRef;

        public List<SpeciesListItem> FreshWaterGroupedList = new List<SpeciesListItem>();

        /// <summary>
        /// Parameterless constructor for when Android recreates the fragment; OnCreate then finds
        /// the parent fragment itself.
        /// </summary>
        public FreshCatch()
        {
        }

        public FreshCatch(SelectSpeciesFragment fragmentRef)
        {
            _fragmentRef = fragmentRef;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Takes the first SelectSpeciesFragment in the fragment manager; the click handler
            // below needs its view model, so one must exist here.
            if (_fragmentRef == null)
                _fragmentRef = FragmentManager.Fragments.OfType<SelectSpeciesFragment>().FirstOrDefault();
            fishAdapter = new SpeciesAdapter(this, FreshWaterGroupedList, _fragmentRef);
            speciesAdapterClickHandler = new SpeciesAdapterClickHandler(_fragmentRef.ViewModel, fishAdapter);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.species_list_fragment, container, false);
            
            var speciesList = view.FindViewById<ListView>(Resource.Id.SpeciesList);
            speciesList.Adapter = fishAdapter;
            speciesList.OnItemClickListener = speciesAdapterClickHandler;

            // Pushes the list again in case HandleSearch replaced it before the view was created.
            fishAdapter.UpdateData(FreshWaterGroupedList);

            return view;
        }

        public override void OnDestroy()
        {
            base.OnDestroy();

            // After destroy, HandleSearch still stores the list but skips the adapter update.
            fishAdapter = null;
            speciesAdapterClickHandler = null;
        }


        public void HandleSearch(List<SpeciesListItem> searchList)
        {
            FreshWaterGroupedList = searchList;

            fishAdapter?.UpdateData(FreshWaterGroupedList);
        }
    }
}
