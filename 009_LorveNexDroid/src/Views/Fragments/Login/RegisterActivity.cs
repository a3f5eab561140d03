using Android.Widget;
using PelraRio.Common.ViewModels.Login;
using Xamarin.Auth;

namespace LorveNex.Droid.Views.Fragments.Login
{
    /// <summary>
    /// The registration screen: the e-mail and password fields and the Continue button, bound to the
    /// view model. OAuth is the authenticator of a web sign-in it started, which the redirect
    /// interceptor hands the returning page to.
    /// </summary>
    public class RegisterActivity : ActivityBase<RegisterViewModel>
    {
        public static OAuth2Authenticator OAuth { get; set; }

        protected override void OnCreate(Android.OS.Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.RegisterLayout);
        }

        protected override bool SetupModelBindings()
        {
            BindingSet.Bind(FindViewById<EditText>(Resource.Id.registerLayoutEmail)).To(vm => vm.Email);
            BindingSet.Bind(FindViewById<EditText>(Resource.Id.registerLayoutPassword)).To(vm => vm.Password);
            BindingSet.Bind(FindViewById<EditText>(Resource.Id.registerLayoutConfirmPassword)).To(vm => vm.ConfirmPassword);
            var continueButton = FindViewById<Button>(Resource.Id.registerLayoutRegisterBtn);
            BindingSet.Bind(continueButton).To(vm => vm.CommandToContinue);
            BindingSet.Bind(continueButton).For(v => v.Enabled).To(vm => vm.ContinueButtonEnabled);
            return true;
        }
    }
}
