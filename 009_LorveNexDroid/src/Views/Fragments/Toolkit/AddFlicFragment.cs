/*
 * The Flic add-device screen takes all of its layout and behaviour from BaseAddDeviceFragment,
 * typed to AddFlicViewModel. The two attributes let it appear in either the connected-devices
 * frame or the start-trip frame, with no back-stack entry.
 */
using Android.OS;
using Android.Views;
using Android.Graphics;

using MvvmCross.Platforms.Android.Presenters.Attributes;

using PelraRio.Common.ViewModels.FishMode.Toolkit;
using PelraRio.Common.ViewModels.FishMode.StartTrip;



namespace LorveNex.Droid.Views.Fragments.Toolkit
{
    [MvxFragmentPresentation(typeof(DevicesContainerViewModel), Resource.Id.connectedDevicesContentFrame, addToBackStack: false)]
    [MvxFragmentPresentation(typeof(StartTripContainerViewModel), Resource.Id.startTripConnectedDevicesFrame, addToBackStack: false)]
    public class AddFlicFragment : BaseAddDeviceFragment<AddFlicViewModel>
    {
        public AddFlicFragment() 
        {
        }
    }
}
