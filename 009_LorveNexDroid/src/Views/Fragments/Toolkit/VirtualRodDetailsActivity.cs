/*
 * This is the details screen for VirtualRodDetailsViewModel, and its layout and back handling come
 * from DeviceDetailsBaseActivity.
 */
using Android.App;
using Android.OS;
using Android.Widget;
using Android.Content;
using Android.Graphics;

using MvvmCross.Platforms.Android.Views;

using PelraRio.Common.ViewModels.FishMode.Toolkit;

using LorveNex.Droid.Views.Fragments.Toolkit;


namespace LorveNex.Droid.Views.Fragments.Toolkit
{
    public class VirtualRodDetailsActivity : DeviceDetailsBaseActivity<VirtualRodDetailsViewModel>
    {
    }
}
