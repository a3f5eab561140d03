/*
 * Renders a flat species list in which entries without a SubSpecies are section headers and the
 * rest are selectable species rows. The adapter marks rows whose species Id appears in the parent
 * fragment's SelectedSpecies. The click handler shares the adapter's Items to toggle both the
 * row's mark and the view model's selection, and finishes immediately in Caught mode.
 */
using Android.Views;
using Android.Widget;
using PelraRio.Common.ViewModels.FishMode.CatchFish;
using PelraRio.Domain;
using System.Linq;
using System.Collections.Generic;
using AndroidX.Fragment.App;
using LorveNex.Droid.Views.Fragments.StartTrip;
using Android.Runtime;
using Java.Lang;

namespace LorveNex.Droid.Views.Fragments.SelectSpecies
{
    public class SpeciesAdapter : BaseAdapter<SpeciesListItem>
    {
        /// <summary>
        /// Public so the click handler reads the same list the adapter draws; UpdateData replaces
        /// it with the caller's list.
        /// </summary>
        public List<SpeciesListItem> Items;
        AndroidX.Fragment.App.Fragment _fragment;
        SelectSpeciesFragment _selectSpeciesFragment;

        public SpeciesAdapter(AndroidX.Fragment.App.Fragment fragment, List<SpeciesListItem> items, SelectSpeciesFragment selectSpeciesFragment) : base()
        {
            Items = items;
            _fragment = fragment;
            _selectSpeciesFragment = selectSpeciesFragment;
        }

        public override SpeciesListItem this[int position] => Items[position];

        public override int Count => Items.Count;

        public override long GetItemId(int position)
        {
            return position;
        }

        /// <summary>
        /// A new view is inflated on every call and convertView is never reused, so each row's
        /// border and check state are set from scratch.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var itemSelected = Items[position].SubSpecies;
            View view;
            string itemText;
            bool isHeader = false;
            if (itemSelected == null)
            {
                view = _fragment.LayoutInflater.Inflate(Resource.Layout.species_global_header_item, null, false);
                itemText = Items[position].ContainerHeader;
                isHeader = true;
            }
            else
            {
                view = _fragment.LayoutInflater.Inflate(Resource.Layout.species_item, null, false);
                itemText = itemSelected.Name;
            }

            view.FindViewById<TextView>(Resource.Id.SpeciesItemText).Text = itemText;

            // Hides the bottom border on the last entry and on any entry followed by a header. For
            // Header, Bass, Trout, Header, Pike, only Trout and Pike lose it. The short-circuit
            // keeps position + 1 in range.
            if (position == Items.Count-1 ||Items[position+1].SubSpecies == null)
            {
                view.FindViewById<View>(Resource.Id.BorderBottom).Visibility = ViewStates.Invisible;
            }
            if (!isHeader)
            {
                // Selection is matched by species Id, not by reference.
                if (_selectSpeciesFragment.ViewModel.SelectedSpecies.Any(ss => ss.Id == itemSelected.Id))
                {
                    view.FindViewById<FATextView>(Resource.Id.SpeciesIsSelectedIndicator).Text = "check";
                }
                else
                {
                    view.FindViewById<FATextView>(Resource.Id.SpeciesIsSelectedIndicator).Text = string.Empty;
                }
            }


            return view;
        }

        public void UpdateData(List<SpeciesListItem> searchList)
        {
            Items = searchList;
            NotifyDataSetChanged();
        }
    }

    public class SpeciesAdapterClickHandler : Java.Lang.Object, AdapterView.IOnItemClickListener
    {
        private PelraRio.Common.ViewModels.FishMode.CatchFish.SelectSpeciesViewModel _viewmodel;
        private SpeciesAdapter _adapter;

        public SpeciesAdapterClickHandler(PelraRio.Common.ViewModels.FishMode.CatchFish.SelectSpeciesViewModel viewmodel,
                                    SpeciesAdapter adapter)
        {
            _viewmodel = viewmodel;
            _adapter = adapter;
        }

        public void OnItemClick(AdapterView parent, View view, int position, long id)
        {
            // Taps on headers are ignored.
            if (_adapter.Items[position].SubSpecies == null)
                return;

            // The tapped row's mark is flipped from its own current text rather than re-rendered,
            // so it changes at once alongside the view model toggle.
            if (string.IsNullOrWhiteSpace(view.FindViewById<FATextView>(Resource.Id.SpeciesIsSelectedIndicator).Text))
            {
                view.FindViewById<FATextView>(Resource.Id.SpeciesIsSelectedIndicator).Text = "check";
            }
            else
            {
                view.FindViewById<FATextView>(Resource.Id.SpeciesIsSelectedIndicator).Text = string.Empty;
            }
            _viewmodel.ToggleSelectedSpecies(_adapter.Items[position].SubSpecies);

            // In Caught mode one tap both selects the species and runs the done command.
            if (_viewmodel.CurrentMode == SelectSpeciesViewModel.Mode.Caught)
            {
                _viewmodel.DoneCommand.Execute();
            }
        }
    }
}
