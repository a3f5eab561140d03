/*
 * Lists nearby water sites for choosing a gage. OnCreateView inflates the screen, wires the back
 * button and starts a background load whose result becomes a NearestWaterAdapter set on the UI
 * thread. The on-screen and soft back routes both go through GoBack. Each adapter row shows a site
 * name and a check when its site number equals the gage service's current gage number. Tapping a
 * row with a site number sends a WaterGageData to the view model's gage-selected command.
 */
using System;
using System.Collections.Generic;
using Android.OS;
using Android.Views;
using Android.Widget;
using PelraRio.Common.ViewModels;
using PelraRio.Common.ViewModels.FishMode.StartTrip;
using PelraRio.OldModels;
using LorveNex.Droid.Views.Subviews;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;

namespace LorveNex.Droid.Views.Fragments.StartTrip
{
    /// <summary>
    /// Shown in the main container, or over the Water screen in NearestWaterSelectionContainerActivity,
    /// where back closes that activity's view model instead.
    /// </summary>
    [MvxFragmentPresentation(typeof(MainViewModel),Resource.Id.container_main, true)] 
    [MvxFragmentPresentation(typeof(PelraRio.Common.ViewModels.FishMode.NearestWaterSelectionContainerViewModel), Resource.Id.water_toolkit_container_view, true)]
    public class NearestWaterSelectionFragment : FragmentBase<NearestWaterSelectionViewModel>
    {
        private FATextView _backButton;
        private ListView _waterList;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            var view = this.BindingInflate(Resource.Layout.water_finder_fragment, null);

            _backButton = view.FindViewById<FATextView>(Resource.Id.back_button);
            _waterList = view.FindViewById<ListView>(Resource.Id.list_sites);

            _backButton.Click += (sender, e) => GoBack();

            // A load starts each time the view is created, so returning to the fragment fetches
            // the sites again.
            FetchNearbyWaterSources();

            return view;
        }


        private void FetchNearbyWaterSources()
        {
            //Load into list
            System.Threading.Tasks.Task.Run(async () =>
            {
                try
                {
                    // AKA sites
                    var result = await ViewModel.LoadWaterData();
                    var sites = result;
                    // Assigning the adapter touches the list view, so it is marshalled to the UI
                    // thread.
                    Activity.RunOnUiThread(() => _waterList.Adapter = new NearestWaterAdapter(this, sites));
                }
                catch (Exception e)
                {
                    PelraRio.LoggingService.LogException(e, "Error loading water gages", null);
                }
            });
        }

        public override void OnSoftBackPressed()
        {
            GoBack();
        }

        private void GoBack()
        {
            if (Activity is NearestWaterSelectionContainerActivity containerActivity)
            {
                containerActivity.ViewModel.CloseCommand.Execute();
            }
            else
            {
                ViewModel.CloseCommand.Execute();
            }
        }
    }

    public class NearestWaterAdapter : BaseAdapter<ClientWaterDataSearchModel>
    {

        protected List<ClientWaterDataSearchModel> items;
        NearestWaterSelectionFragment context;
        public NearestWaterAdapter(NearestWaterSelectionFragment context, List<ClientWaterDataSearchModel> items)
        {
            this.context = context;
            this.items = items;
        }

        #region implemented abstract members of BaseAdapter

        public override int Count
        {
            get { return items.Count; }
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override ClientWaterDataSearchModel this[int position]
        {
            get { return items[position]; }
        }

        /// <summary>
        /// Recycles convertView and attaches the click handler only when a view is first inflated,
        /// so the handler cannot capture position. Instead it reads the row index from Tag at click
        /// time.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View view = convertView;
            if (view == null)
            {
                view = context.BindingInflate(Resource.Layout.water_finder_cell, null);
                var cellView = view;
                cellView.Click += (a, b) =>
                {
                    var siteResult = items[(int)cellView.Tag];
                    // Sites without a site number cannot be selected as a gage.
                    if (siteResult.SiteNum != null)
                    {
                        var wgd = new WaterGageData()
                        {
                            NameToDisplay = context.ViewModel.GetWaterSourceString(siteResult),
                            StationName = siteResult.StationName,
                            SiteNum = siteResult.SiteNum,
                        };

                        context.ViewModel.GageSelectedCommand.Execute(wgd);
                    }
                };
            }
            // Reset on every bind so a recycled view's handler points at the row it now shows; if
            // row 3 reuses the view of row 0, a tap selects row 3.
            view.Tag = position;
            view.FindViewById<TextView>(Resource.Id.text_name).Text = context.ViewModel.GetWaterSourceString(items[position]);
            var checkmarkView = view.FindViewById<FATextView>(Resource.Id.text_check);

            var currentGage = context.ViewModel.UsgsGageService.CurrentGageNumber;

            // A null, empty or whitespace current gage matches no row, even a site whose number is
            // also empty.
            if (!String.IsNullOrWhiteSpace(currentGage) && currentGage == items[position].SiteNum)
            {
                checkmarkView.Text = "check";
            }
            else
            {
                checkmarkView.Text = String.Empty;
            }

            return view;
        }
        #endregion
    }
}
