/*
 * Hosts the login page in a portrait, single-task activity and connects two external sign-in
 * mechanisms to the activity's lifecycle. OnCreate sets up Xamarin.Auth with this activity, and
 * OnActivityResult passes returned results on to the Facebook callback manager held by the
 * IFacebook service registered in MvvmCross.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using PelraRio;
using PelraRio.Common.ViewModels;
using PelraRio.Common.ViewModels.Login;
using PelraRio.Forms.Views.Login;
using LorveNex.Droid.Plugins;
using Xamarin.Auth.Presenters.XamarinAndroid;

namespace LorveNex.Droid.Views.FormsFragments.Login
{
	[Activity(MainLauncher = false, ConfigurationChanges = ConfigChanges.UiMode,
	 Theme = "@style/LorveNexTheme", ScreenOrientation = ScreenOrientation.Portrait, LaunchMode = LaunchMode.SingleTask)]
	public class LoginActivity : FormsActivityBase<LoginPage, LoginViewModel>
	{
		protected override void OnCreate(Bundle savedInstanceState)
		{
			// This runs before base.OnCreate so that authentication presenters already have this
			// activity and its saved state when the base class builds the page.
			AuthenticationConfiguration.Init(this, savedInstanceState);
			base.OnCreate(savedInstanceState);
		}

		protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
		{
			// Any exception during forwarding, including a failed resolve or cast, is logged and
			// not thrown back to Android.
			try
			{
				base.OnActivityResult(requestCode, resultCode, data);
				// The registered IFacebook is expected to be the Android implementation; if it is
				// some other type, the as cast yields null and the next line throws into the
				// catch.
				var facebookAndroid = MvvmCross.Mvx.IoCProvider.Resolve<PelraRio.Common.Providers.IFacebook>() as FacebookAndroid;
				facebookAndroid.CallbackManager.OnActivityResult(requestCode, (int)resultCode, data);
			}
			catch (Exception e)
			{
				LoggingService.LogException(e);
			}
		}
	}
}
