/*
 * Receives the OAuth redirect that a browser sends back after Google sign-in and hands it to the
 * pending authenticator. The nested activity is exported and matched by the intent filter's scheme
 * and redirect path. It converts the intent's data to a URI and passes it to the
 * external-authentication authenticator if one is set, otherwise to the registration OAuth object,
 * and then finishes.
 */
using System;
using System.Diagnostics;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Media;
using Android.OS;
using Android.Runtime;
using PelraRio.Common.ViewModels.Login;
using Xamarin.Auth;

namespace LorveNex.Droid.Views.Fragments.Login
{
    public class CustomGoogleFilter
    {
        public CustomGoogleFilter()
        {
        }

        [Activity(Label = "CustomGoogleFilter", NoHistory = true, LaunchMode = LaunchMode.SingleTop,Exported =true)]
        [IntentFilter(new string[] { "android.intent.action.VIEW" },
            Categories = new string[] { "android.intent.category.DEFAULT", "android.intent.category.BROWSABLE" },
            DataSchemes = new string[] { "com.googleusercontent.apps.YOUR_GOOGLE_CLIENT_ID" },
            DataPath = "/oauth2redirect"
        )]
        public class CustomUrlSchemeInterceptorActivity : Android.App.Activity
        {
            protected override void OnCreate(Bundle savedInstanceState)
            {
                base.OnCreate(savedInstanceState);

                var uri_android = new Uri(Intent.Data.ToString());

                // Load redirectUrl page
                if (ExternalAuthenticationViewModelBase.Authenticator != null)
                {
                    ExternalAuthenticationViewModelBase.Authenticator.OnPageLoading(uri_android);
                }
                else if (RegisterActivity.OAuth != null)
                {
                    RegisterActivity.OAuth.OnPageLoading(uri_android);
                }

                // Finishing right away, together with NoHistory, leaves this activity out of the
                // back stack; if neither authenticator is set the redirect is simply dropped.
                this.Finish();
            }
        }
    }
}
