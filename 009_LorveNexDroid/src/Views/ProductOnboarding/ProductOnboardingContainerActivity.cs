using Android.App;
using Android.Content.PM;
using Android.OS;
using PelraRio.Common.ViewModels.ProductOnboarding.Base;

namespace LorveNex.Droid.Views.ProductOnboarding
{
    /// <summary>
    /// The host of the onboarding pages: they are shown one after another in its fragment
    /// container, and it closes when the flow ends.
    /// </summary>
    [Activity(Theme = "@style/LorveNexTheme", ConfigurationChanges = ConfigChanges.UiMode,
        ScreenOrientation = ScreenOrientation.Portrait)]
    public class ProductOnboardingContainerActivity : ActivityBase<ProductOnboardingContainerViewModel>
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.product_onboarding_container_activity);
        }
    }
}
