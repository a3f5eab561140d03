/*
 * Hosts the rod data capture view model in the shared data capture page, adding no behaviour of
 * its own.
 */
using LorveNex.Droid.UI.ProductOnboarding.Base;
using MvvmCross.Platforms.Android.Views.Fragments;
using AnglrXam = PelraRio.Common.ViewModels.ProductOnboarding.VirtualRod;

namespace LorveNex.Droid.UI.ProductOnboarding.VirtualRod
{
    public class VirtualRodDataCaptureFragment : BaseDataCaptureFragment<AnglrXam.VirtualRodDataCaptureViewModel>
    {
    }
}
