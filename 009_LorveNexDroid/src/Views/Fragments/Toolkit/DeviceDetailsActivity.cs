/*
 * This is the details screen for DeviceDetailsViewModel, and all of its behaviour is inherited
 * from DeviceDetailsBaseActivity.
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
    public class DeviceDetailsActivity : DeviceDetailsBaseActivity<DeviceDetailsViewModel>
    {
    }
}
