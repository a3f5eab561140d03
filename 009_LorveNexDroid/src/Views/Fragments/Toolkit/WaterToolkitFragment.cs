/*
 * Shows water gauge readings as rows in a ListView. When the view model raises WaterRefreshEvent,
 * the handler builds a fresh adapter: three title and value rows if HasWaterData is true, or no
 * rows otherwise, which clears the list. The event is subscribed when the view is created and
 * unsubscribed when it is destroyed, so each created view has one subscription. Back navigation
 * chooses between closing this view model and closing the container activity's view model, based
 * on the back-stack depth.
 */
using System;
using System.Collections.Generic;
using Android.OS;
using Android.Views;
using Android.Widget;
using PelraRio.Common.Services;
using PelraRio.Common.ViewModels;
using PelraRio.Common.ViewModels.FishMode;
using LorveNex.Droid.Base;
using LorveNex.Droid.Views.Fragments.StartTrip;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using PelraRio.Common.ViewModels.FishMode.Toolkit;

namespace LorveNex.Droid.Views.Fragments.Toolkit
{
    /// <summary>
    /// The fragment is added to the back stack in the container view, and GoBack relies on that
    /// when it counts entries.
    /// </summary>
    [MvxFragmentPresentation(typeof(NearestWaterSelectionContainerViewModel), Resource.Id.water_toolkit_container_view, true)]
    public class WaterToolkitFragment : FragmentBase<WaterToolkitViewModel>
    {
        private ListView _waterDataListView;
        private GageDataAdapter _adapter;
        private FATextView _backButton;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            var view = this.BindingInflate(Resource.Layout.layout_water_data, null);
            _waterDataListView = view.FindViewById<ListView>(Resource.Id.custom_tt_listView);
            _backButton = view.FindViewById<FATextView>(Resource.Id.ftt_back_button);
            this._backButton.Click += (sender, e) => GoBack();
            // Each created view subscribes once, and OnDestroyView removes it, so a recreated view
            // does not end up with duplicate handlers.
            ViewModel.WaterRefreshEvent += ViewModelOnWaterRefreshEvent;

            return view;
        }

        public override void OnDestroyView()
        {
            base.OnDestroyView();
            ViewModel.WaterRefreshEvent -= ViewModelOnWaterRefreshEvent;
        }

        private void ViewModelOnWaterRefreshEvent(object sender, EventArgs eventArgs)
        {
            // The list starts empty, so when HasWaterData is false the new adapter has no rows and
            // the old readings disappear.
            var items = new List<GageDataItemViewModel>();

            if (ViewModel.HasWaterData)
            {
                items.Add(new GageDataItemViewModel(ViewModel.WaterFlowTitle, ViewModel.WaterFlowValue));
                items.Add(new GageDataItemViewModel(ViewModel.WaterHeightTitle, ViewModel.WaterHeightValue));
                items.Add(new GageDataItemViewModel(ViewModel.WaterTempTitle, ViewModel.WaterTempValue));
            }

            // A new adapter is built on every refresh instead of updating the existing one, so the
            // rows always match the current view-model values.
            this._adapter = new GageDataAdapter(Activity, items);
            this._waterDataListView.Adapter = _adapter;
        }

        public override void OnSoftBackPressed()
        {
            GoBack();
        }

        private void GoBack()
        {
            // With two or more entries there is an earlier fragment to return to, so only this
            // view model is closed. With one entry or none this fragment is the whole stack, so
            // the container activity's view model is closed instead.
            if (Activity.SupportFragmentManager.BackStackEntryCount > 1)
            {
                ViewModel.CloseCommand.Execute();
            }
            else
            {
                (Activity as NearestWaterSelectionContainerActivity).ViewModel.CloseCommand.Execute();
            }
        }
    }
}
