/*
 * Salt-water counterpart of the fresh-water species tab, with its own layout and list view id. The
 * adapter and click handler are made in OnCreate from the parent SelectSpeciesFragment's view
 * model, bound to the list in OnCreateView, and fed new results by HandleSearch.
 */
using System.Collections.Generic;
using System.Linq;
using Android.OS;
using AndroidX.Fragment.App;
using Android.Views;
using Android.Widget;
using PelraRio.Common.ViewModels.FishMode.CatchFish;
using LorveNex.Droid.Views.Fragments.StartTrip;

namespace LorveNex.Droid.Views.Fragments.SelectSpecies
{
    public class SaltCatch : global::AndroidX.Fragment.App.Fragment
    {
        SpeciesAdapter fishAdapter;
        SpeciesAdapterClickHandler speciesAdapterClickHandler;
        SelectSpeciesFragment _fragmentRef;

        public List<SpeciesListItem> SaltWaterGroupedList = new List<SpeciesListItem>();
        public SaltCatch()
        {
        }

        /// <summary>
        /// Receives the parent fragment directly; when the no-argument constructor is used instead,
        /// OnCreate falls back to searching the fragment manager.
        /// </summary>
        public SaltCatch(SelectSpeciesFragment fragmentRef)
        {
            _fragmentRef = fragmentRef;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (_fragmentRef == null)
                _fragmentRef = FragmentManager.Fragments.OfType<SelectSpeciesFragment>().FirstOrDefault();
            fishAdapter = new SpeciesAdapter(this, SaltWaterGroupedList, _fragmentRef);
            speciesAdapterClickHandler = new SpeciesAdapterClickHandler(_fragmentRef.ViewModel, fishAdapter);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.salt_water_fragment, container, false);

            var speciesList = view.FindViewById<ListView>(Resource.Id.SaltSpeciesList);
            speciesList.Adapter = fishAdapter;
            speciesList.OnItemClickListener = speciesAdapterClickHandler;

            // The adapter already holds the list from OnCreate, but a search may have replaced the
            // field since, so the current list is pushed again.
            fishAdapter.UpdateData(SaltWaterGroupedList);

            return view;
        }

        public override void OnDestroy()
        {
            base.OnDestroy();

            fishAdapter = null;
            speciesAdapterClickHandler = null;
        }


        public void HandleSearch(List<SpeciesListItem> searchList)
        {
            // Stores the given list by reference, not a copy; without an adapter, the list is
            // still picked up when OnCreate next builds one.
            SaltWaterGroupedList = searchList;

            fishAdapter?.UpdateData(SaltWaterGroupedList);
        }
    }
}
