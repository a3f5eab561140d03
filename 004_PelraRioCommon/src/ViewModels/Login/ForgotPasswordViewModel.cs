/*
 * Sends a password-reset request for the entered email and reports the outcome. The command
 * parameter says whether the email failed validation. Valid input is trimmed and sent through
 * ApiService, the result is shown in an acknowledgement, and the screen closes after either
 * outcome. Cancellation through the view's token is caught, so closing the view mid-request shows
 * nothing.
 */
using JalvoTro.Web.Api.Models;
using JalvoTro.Web.Api.Models.User;
using PelraRio.Common.Services.Api;
using MvvmCross.Commands;
using System;
using System.Threading.Tasks;
using ServiceResult = PelraRio.ServiceResult;

namespace PelraRio.Common.ViewModels.Login
{
	public class ForgotPasswordViewModel : ViewModelBase
	{
		public string Title { get; } = "Forgot Password";
		public string ResetButtonText { get; } = "Reset Password";
		public virtual string Instructions { get; } = "Enter the email address associated with your account and we will send instructions to reset your password.";
		
		private string _email = string.Empty;
		private readonly ApiService _apiService;

		public ForgotPasswordViewModel(ApiService apiService)
		{
			_apiService = apiService ?? throw new ArgumentNullException(nameof(apiService));
		}

		public IMvxAsyncCommand<bool> SubmitCommand => new MvxAsyncCommand<bool>(Submit);
		public Xamarin.CommunityToolkit.Behaviors.ValidationFlags EmailAddressValidationFlags => Xamarin.CommunityToolkit.Behaviors.ValidationFlags.ValidateOnValueChanging | Xamarin.CommunityToolkit.Behaviors.ValidationFlags.ValidateOnAttaching;

		/// <summary>
		/// Subclasses override this to lock the field when the email is already known.
		/// </summary>
		public virtual bool EnableEmailEntry => true;

		public string Email {
			get => _email;
			set => SetProperty(ref _email, value);
		}

		/// <summary>
		/// When the flag is true it returns at once, with no progress shown and no request sent.
		/// </summary>
		public async Task Submit(bool bInvalidEmail)
		{
			if (bInvalidEmail)
				return;

			try {
				InvokeShowProgress("Sending Mail", "Please Wait...");
				var fpm = new RecoverPasswordModel {Email = Email.Trim() };
				var result = await _apiService.ForgotPassword(fpm, ViewDestroyedCancellationTokenSource.Token);
				await HandleForgotPasswordResult(result);
			}
			catch (OperationCanceledException) { }
		}

		private async Task HandleForgotPasswordResult(ServiceResult result)
		{
			// Progress is hidden before any message appears.
			InvokeHideProgress();

			try {
				if (result.Failure) {
					await ShowAcknowledgement(ErrorTitle, result.FailureMessage, ViewDestroyedCancellationTokenSource.Token);
				}
				else {
					// The wording is the same whether or not an account matches, and the screen
					// closes after it.
					await ShowAcknowledgement("", "If there is an Anglr account associated with the email, instructions will be emailed.", ViewDestroyedCancellationTokenSource.Token);
				}

				await CloseAsync();
			}
			catch (OperationCanceledException) { }
		}
	}
}
