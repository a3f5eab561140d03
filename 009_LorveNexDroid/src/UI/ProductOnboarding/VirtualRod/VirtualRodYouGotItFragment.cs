/*
 * Hosts the rod you-got-it view model in the shared base page, adding no behaviour of its own.
 */
using LorveNex.Droid.UI.ProductOnboarding.Base;
using MvvmCross.Platforms.Android.Views.Fragments;
using AnglrXam = PelraRio.Common.ViewModels.ProductOnboarding.VirtualRod;

namespace LorveNex.Droid.UI.ProductOnboarding.VirtualRod
{
    public class VirtualRodYouGotItFragment : BaseYouGotItFragment<AnglrXam.VirtualRodYouGotItViewModel>
    {
    }
}
