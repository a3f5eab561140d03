/*
 * Declares the fragment for the "you did it" step of the lightning product onboarding, typed to
 * LightningYouDidItViewModel through BaseCommandFragment. It declares no members of its own, so
 * everything it does comes from that base class.
 */
using Android.Content;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;

using Xamarin.Forms.Platform.Android;

using MvvmCross;


using Wellaro.Xamarin.Images;

using AndroidList = AndroidX.RecyclerView.Widget;

using PelraRio;
using PelraRio.Common.ViewModels;
using PelraRio.Common.ViewModels.ProductOnboarding.Lightning;

using Esri.ArcGISRuntime.Geometry;
using Esri.ArcGISRuntime.Mapping;
using Esri.ArcGISRuntime.UI;
using Esri.ArcGISRuntime.Symbology;
using Esri.ArcGISRuntime.UI.Controls;

using LorveNex.Droid.Helpers;
using LorveNex.Droid.UI.ProductOnboarding.Base;
using Android.Graphics;

namespace LorveNex.Droid.UI.ProductOnboarding.Lightning
{
    public class LightningYouDidItFragment : BaseCommandFragment<LightningYouDidItViewModel>
    {
       
    }
}
