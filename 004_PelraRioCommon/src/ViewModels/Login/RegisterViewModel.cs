/*
 * Drives account creation from an email, password and confirmation field. Each field setter reruns
 * the form checks, but the error is shown only once all three fields hold text, so a partly filled
 * form stays quiet. Continue disables the button, validates again, sends the registration and, if
 * both the request and the server accept it, logs the new user in with the same credentials. Every
 * failure path turns the button back on and shows a message.
 */
using System;
using JalvoTro.Web.Api.Models;
using JalvoTro.Web.Api.Models.User;
using PelraRio.Common.Managers;
using PelraRio.Common.Services;
using PelraRio.Common.Services.Adjust;
using PelraRio.Common.Style;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using Newtonsoft.Json.Linq;
using static PelraRio.Common.ViewModels.ViewModelBase;
using Task = System.Threading.Tasks.Task;

namespace PelraRio.Common.ViewModels.Login
{
	public class RegisterViewModel : ExternalAuthenticationViewModelBase
	{
		public string Title
		{
			get;
		} = "Create Account";
		private readonly DataManager _dataManager = new DataManager();

		private bool _continueButtonEnabled = true;
		private string _email = string.Empty;
		private string _password = string.Empty;
		private string _confirmPassword = string.Empty;
		private bool _errorTextHidden = true;
		private string _errorText;

		public RegisterViewModel()
		{
		}

		public IMvxAsyncCommand CommandToContinue => new MvxAsyncCommand(ContinueToNextStep);
		public bool ContinueButtonEnabled
		{
			get => _continueButtonEnabled;
			set => SetProperty(ref _continueButtonEnabled, value);
		}
		public string Email
		{
			get => _email;
			set
			{
				SetProperty(ref _email, value);
				HandleTextFieldVerify();
			}
		}

		public string Password
		{
			get => _password;
			set
			{
				SetProperty(ref _password, value);
				HandleTextFieldVerify();
			}
		}

		public string ConfirmPassword
		{
			get => _confirmPassword;
			set
			{
				SetProperty(ref _confirmPassword, value);
				HandleTextFieldVerify();
			}
		}


		public bool ErrorTextHidden
		{
			get => _errorTextHidden;
			set => SetProperty(ref _errorTextHidden, value);
		}

		public string ErrorText
		{
			get => _errorText;
			set
			{
				// ErrorTextHidden is set before the text, e.g. a null or blank value hides the
				// label.
				if(!string.IsNullOrWhiteSpace(value))
                {
                    ErrorTextHidden = false;
                }
                else
                {
					ErrorTextHidden = true;
                }
				SetProperty(ref _errorText, value);
			}
		}

		/// <summary>
		/// Checks run in order and stop at the first failure: email format, then the password rule,
		/// then equality with the confirmation.
		/// </summary>
		private string VerifyForm(string txtEmail, string txtPassword, string txtConfirmPassword)
		{
			//Check for valid email field
			if(!Utilities.IsValidEmail(txtEmail.Trim(), out var message))
            {
				return ("Invalid email address");
            }

			//Check for valid password field
			var passwordError = Utilities.IsValidPassword(txtPassword);
			if(!string.IsNullOrWhiteSpace(passwordError))
            {
				return passwordError;
            }

			//Check if password were validated to confirm password
			if (txtPassword != txtConfirmPassword)
			{
				return ("Passwords do not match");
			}

			//return empty because all the fields checked out
			return "";
		}
		private async Task FinishRegister(string email, string password)
        {
	        var adjustService = Mvx.IoCProvider.Resolve<IAdjustService>();
			adjustService.LogUserCreated(email);
			LoggingService.SetNewUserFlag(email);

	        var loginModel = new PelraRio.OldModels.LoginModel(email, password);
	        // The login call runs on the thread pool without the view's cancellation token.
	        var loginResult = await global::System.Threading.Tasks.Task.Run(() => _dataManager.UserLogin(loginModel));
			// Marked after the login call has returned.
			LoginManager.SignInWith(LoginManager.ZALDEVANAccount);

	        await ProcessLoginResponse(loginResult);
        }

		private void HandleTextFieldVerify()
		{
			string fieldError = VerifyForm(_email, _password, _confirmPassword);
			if (fieldError.Length == 0)
			{
				ErrorText = null;
			}
			else
			{
				// While any field is empty the message is cleared, e.g. a bad email with an empty
				// password shows nothing yet.
				if (_email.Length > 0 && _password.Length > 0 && _confirmPassword.Length > 0)
				{
					ErrorText = fieldError;
				}
				else
				{
					ErrorText = null;
				}
			}
		}

		private async Task ContinueToNextStep()
		{

			// Guards against a second tap while a registration is in progress.
			if (!ContinueButtonEnabled)
			{
				return;
			}

			ContinueButtonEnabled = false;
			// Assigned to the field directly, so the trimmed email is used without rerunning the
			// setter's checks or raising a change.
			_email = _email.Trim();
			string errorsReturned = VerifyForm(_email, _password, _confirmPassword);

			if (errorsReturned.Length == 0)
			{
				UserModelForCreate rm = new UserModelForCreate
				{
					UserHandle = "",
					Email = _email,
					Password = _password
				};

				InvokeShowProgress("Loading", "Please wait...");
				var result = await _dataManager.UserRegister(rm);
                await HandleUserRegister(result);
			}
			else
			{
				ErrorText = errorsReturned;
				ContinueButtonEnabled = true;
			}
		}

		private async Task HandleUserRegister(ServiceResult<PelraRio.OldModels.RegisterModelResult> args)
        {
			// The request can go through while the server refuses the account (e.g. an e-mail in
			// use); its own Success and Error say so.
			if (args.Success && args.Payload.Success)
			{
				try
				{
					await FinishRegister(_email, _password);
				}
				catch (Exception ex)
				{
					// On an exception the button, progress and message are reset here, as on the
					// refusal path.
					ContinueButtonEnabled = true;
					InvokeHideProgress();
					InvokeShowMessage(ErrorTitle, ex.Message);
				}
			}
			else
			{
				ContinueButtonEnabled = true;
				InvokeHideProgress();
				// Uses the server's own error when the request went through, otherwise the
				// request's failure message.
				InvokeShowMessage(ErrorTitle, args.Success ? args.Payload.Error : args.FailureMessage);
			}
		}
    }
}
