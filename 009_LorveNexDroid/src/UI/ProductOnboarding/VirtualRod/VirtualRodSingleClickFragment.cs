/*
 * Shows the rod single-click step in the shared command page, only overriding image scaling so the
 * picture is anchored to the end of its view.
 */
using Android.Widget;
using LorveNex.Droid.UI.ProductOnboarding.Base;
using MvvmCross.Platforms.Android.Views.Fragments;
using AnglrXam = PelraRio.Common.ViewModels.ProductOnboarding.VirtualRod;

namespace LorveNex.Droid.UI.ProductOnboarding.VirtualRod
{
    public class VirtualRodSingleClickFragment : BaseCommandFragment<AnglrXam.VirtualRodSingleClickViewModel>
    {
        protected override ImageView.ScaleType ImageScaleType => ImageView.ScaleType.FitEnd;
    }
}
