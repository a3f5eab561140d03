/*
 * Shared base for the device detail screens. OnCreate sets the DeviceDetails layout, and
 * BackButtonPressed runs the view model's CloseCommand. Subclasses choose only the view model
 * type.
 */
using Android.App;
using Android.OS;
using Android.Widget;
using Android.Content;
using Android.Graphics;

using MvvmCross.Platforms.Android.Views;

using PelraRio.Common.ViewModels.FishMode.Toolkit;


namespace LorveNex.Droid.Views.Fragments.Toolkit
{
    public abstract class DeviceDetailsBaseActivity<TViewModel> : ActivityBase<TViewModel> where TViewModel : DeviceDetailsViewModel
    {
        protected override void OnCreate(Android.OS.Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.DeviceDetails);
        }

        public void BackButtonPressed() 
        {
            ViewModel.CloseCommand.Execute();
        }
    }
}
