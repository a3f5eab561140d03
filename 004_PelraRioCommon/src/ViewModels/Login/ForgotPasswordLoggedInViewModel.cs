/*
 * Forgot-password screen for a signed-in user: the email comes from the stored login, the entry is
 * disabled, and it has its own instructions text.
 */
using PelraRio.Common.Managers;
using PelraRio.Common.Services.Api;

namespace PelraRio.Common.ViewModels.Login
{
	public class ForgotPasswordLoggedInViewModel : ForgotPasswordViewModel
	{
		public override string Instructions
			=> "We will send instructions to reset your password to the email address associated with your account.";

		public override bool EnableEmailEntry => false;

		public ForgotPasswordLoggedInViewModel(ApiService apiService) : base(apiService)
		{
			Email = LoginManager.UserEmail;
		}
	}
}
