/*
 * Hosts DevicesContainerViewModel using its own layout. Fragments presented against that view
 * model, such as the add-device fragments, target connectedDevicesContentFrame, which is expected
 * to be in this layout.
 */
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Content;

using MvvmCross.Platforms.Android.Views.Fragments;
using MvvmCross.Platforms.Android.Binding.Views;
using MvvmCross.Platforms.Android.Presenters.Attributes;

using PelraRio.Common.ViewModels.FishMode.Toolkit;

using Android.Graphics;


namespace LorveNex.Droid.Views.Fragments.Toolkit
{
    public class ConnectedDevicesContainerActivity : ActivityBase<DevicesContainerViewModel>
    {
        protected override void OnCreate(Android.OS.Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.ConnectedDevicesContainerActivity);
        }
    }
}
