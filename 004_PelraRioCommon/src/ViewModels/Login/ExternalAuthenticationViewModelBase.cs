/*
 * Runs external sign-in for the login screens: Google through a Xamarin.Auth OAuth2 browser flow,
 * Facebook through a native SDK call, and Apple through an interaction raised to the view. For
 * Google, the authenticator's Completed handler fetches the user's profile with the signed
 * account, and the profile feeds an external-login request. Facebook skips the browser and goes
 * straight to that request. The server result then either saves the session and navigates, or,
 * when no user comes back, registers an account with a generated password and logs in with it. The
 * user objects, current token and generated password are shared fields that each step reads from
 * the one before, and a new attempt overwrites them.
 */
using PelraRio.Common.Managers;
using PelraRio.Common.Models.Interaction;
using PelraRio.Common.Providers;
using PelraRio.Common.Services.Sync;
using PelraRio.Common.ViewModels.Profile;
using PelraRio.OldModels;
using JalvoTro.Web.Api.Models.Account;
using JalvoTro.Web.Api.Models.User;
using JalvoTro.Web.Api.Models;
using Xamarin.Auth;
using Xamarin.Auth.Presenters;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using PelraRio.Common.ServiceDefinition;

namespace PelraRio.Common.ViewModels.Login
{
	public class ExternalAuthenticationViewModelBase : ViewModelBase, ISiwaViewModel
	{
		public const string Google = "Google";
		public const string Facebook = "Facebook";

		/// <summary>
		/// Holds the access token from the authenticator until the profile is read, then the
		/// provider's user id; TryExternalLogin sends it as ProviderKey and registration stores it
		/// as the provider token.
		/// </summary>
		private string _currentToken = "";

		private readonly DataManager _dataManager = new DataManager();
		private readonly ImageSyncService _imageSyncService = Mvx.IoCProvider.Resolve<ImageSyncService>();
		private IFacebook _facebook = Mvx.IoCProvider.Resolve<IFacebook>();

		/// <summary>
		/// Regenerated on every profile fetch and reused for registration and for the password
		/// login that follows it, so both see the same value.
		/// </summary>
		private string _generatedPassword;

		/// <summary>
		/// Set by the Google and Facebook entry points; ProcessLoginResponse reads it to choose the
		/// message shown for an empty payload.
		/// </summary>
		protected bool DidUseExternalAuth;

		#region Google vars

		private readonly string _googleClientID = "xxx";
		private readonly string _googleClientSecret = "xxx";
		private readonly string _googleScope = "email profile";
		private readonly Uri _googleAuthorize = new Uri("https://accounts.google.com/o/oauth2/auth");

		private readonly Uri _googleRedirect = new Uri("com.googleusercontent.apps.xxx:");
		
		private readonly Uri _googleTokenUri = new Uri("https://accounts.google.com/o/oauth2/token");
		private readonly Uri _googleRequestUri = new Uri("https://www.googleapis.com/userinfo/v2/me");
		private GoogleUserObject _googleUser;

		#endregion

		#region Facebook vars
		private FacebookUserObject _facebookUser;
		private readonly Uri _facebookRequestUri = new Uri("https://graph.facebook.com/me?fields=id,email,location,first_name,last_name,gender,picture.type(small)");
		#endregion

		#region Siwa vars
		/// <summary>
		/// Raised by HandleSiwaButtonPressed; the view subscribed to SiwaInteraction runs the Apple
		/// flow and calls back the action's OnSuccess or OnFailure.
		/// </summary>
		protected MvxInteraction<SiwaAction> _siwaInteraction = new MvxInteraction<SiwaAction>();
		#endregion
		
		private string _invalidCredentialsMessage => "This Anglr username/password is not recognized. If you are trying to login with a Facebook or Google, please click the associated button.";
		private string ErrorMessage { get; } = "Unable to authenticate";

		/// <summary>
		/// Static reference to the most recent authenticator, replaced on every Google attempt.
		/// </summary>
		public static OAuth2Authenticator Authenticator;
		private OAuth2Authenticator Auth2;

		public event EventHandler<AuthEventArgs> ShowAuthView;

		public event EventHandler DismissAuthView;
		
		public IMvxCommand CommandLoginWithGoogle => new MvxCommand(LoginWithGoogle);

		public IMvxAsyncCommand CommandLoginWithFacebook => new MvxAsyncCommand(LoginWithFacebook);

		public IMvxInteraction<SiwaAction> SiwaInteraction => _siwaInteraction;

		/// <summary>
		/// Without a secret, the implicit-grant constructor is used and there is no token endpoint.
		/// With a secret, the token endpoint is also passed, so the authorization code is exchanged
		/// for a token.
		/// </summary>
		private void SetUpAuthView(bool isGoogleLogin, string clientID, string secret, string authScope, Uri authorize, Uri redirect, Uri accessToken)
		{
			InvokeOnMainThread(() =>
			{
				if (secret == null)
					Auth2 = new OAuth2Authenticator(clientID, authScope, authorize, redirect, null, false);
				else
					Auth2 = new OAuth2Authenticator(clientID, secret, authScope, authorize, redirect, accessToken, null, true);
			});

			try {
				// A cancelled login or a blank token only hides progress. Otherwise the view is
				// dismissed and the profile request starts.
				Auth2.Completed += (sender, eventArgs) => {
				                                          	if (!eventArgs.IsAuthenticated) {
				                                          		InvokeHideProgress();
				                                          		return;
				                                          	}

				                                          	// TryToGetToken yields "" when there is no account
				                                          	// or no access_token property, and CheckToken then
				                                          	// rejects it.
				                                          	TryToGetToken(eventArgs.Account, out _currentToken);
				                                          	if (!CheckToken(_currentToken)) {
				                                          		InvokeHideProgress();
				                                          		return;
				                                          	}

				                                          	InvokeShowProgress("Loading", "Please Wait...");
				                                          	DismissAuthView?.Invoke(null, null);
				                                          	HandleAuthComplete(eventArgs, isGoogleLogin);
				                                          };
		
				Auth2.ShowErrors = false;
				Auth2.Error += (sender, e) => { DismissAuthView?.Invoke(null, null); };
				Authenticator = Auth2;

				// The Xamarin.Auth presenter opens the provider's login UI for this authenticator.
				var presenter = new OAuthLoginPresenter();
				presenter.Login(Auth2);
			}
			catch (Exception ex) {
				LoggingService.LogException(ex);
			}
		}

		/// <summary>
		/// Success with a payload id records the provider through LoginManager. A success with a
		/// payload but no id, or an Apple success without a payload, is treated as Exception; any
		/// other success without a payload goes on to registration. A failure message is parsed as an
		/// EnumServerResult, and anything that does not parse leaves the default value for the
		/// switch.
		/// </summary>
		private void HandleExternalLoginResult(ApiServiceResult<UserModelAfterLoginV3> result, bool isGoogleLogin, bool isAppleLogin = false)
		{
			// We should not reach this point in the logic, as we are in the auth refresh tree before sending anything.
			if (result == null) {
				InvokeHideProgress();
				InvokeShowMessage(ErrorTitle, "Could not connect to server. Please try again later.");
				LoggingService.LogException(new ApplicationException("HandleExternalLoginResult but result is null"));
				return;
			}

			var analyticsProperties = new Dictionary<string, string> {{"ResultSuccess", result.Success.ToString()}, {"ResultMessage", result.FailureMessage}, {"StatusCode", result.StatusCode?.ToString()}};
			LoggingService.LogEvent("HandleExternalLoginResult", analyticsProperties: analyticsProperties);

			EnumServerResult enumOut;
			if (!result.Success)
				Enum.TryParse(result.FailureMessage, out enumOut);
			else {
				if ((result.Payload != null && string.IsNullOrWhiteSpace(result.Payload.Id)) || (result.Payload == null && isAppleLogin)) {
					enumOut = EnumServerResult.Error;
				}
				else {
					enumOut = EnumServerResult.Success;

					if (isAppleLogin)
						LoginManager.SignInWith(LoginManager.SignInWithApple);
					else if (isGoogleLogin)
						LoginManager.SignInWith(LoginManager.SignInWithGoogle);
					else
						LoginManager.SignInWith(LoginManager.SignInWithFacebook);
				}
			}

			switch (enumOut) {
				case EnumServerResult.TimedOut:
					InvokeHideProgress();
					InvokeShowMessage(ErrorTitle, "Could not connect to server. Please try again later.");
					break;
				case EnumServerResult.NotFound:
					InvokeHideProgress();
					InvokeShowMessage(ErrorTitle, result.FailureMessage);
					break;
				case EnumServerResult.NoNetwork:
					InvokeHideProgress();
					InvokeShowMessage(ErrorTitle, "No Internet Service Available.");
					break;
				case EnumServerResult.Success:
					// Only the success case leaves progress showing, because login or registration
					// still continues from here.
					HandleSuccessfulLoginComplete(result, isGoogleLogin);
					break;
				case EnumServerResult.Error:
					InvokeHideProgress();
					InvokeShowMessage(ErrorTitle, "Something went wrong. Please try again.");
					break;
				// Covers InvalidLoginCredientials and any message that did not parse;
				// HandleServerResultsFail parses it again and picks its own wording.
				default:
					InvokeHideProgress();
					HandleServerResultsFail(result);
					break;
			}
		}

		/// <summary>
		/// A payload means the account exists, so the session is processed. No payload means no
		/// account exists for that provider, so one is registered from the stored profile. Apple
		/// never arrives here without a payload, because HandleExternalLoginResult turns that case
		/// into Error.
		/// </summary>
		private async void HandleSuccessfulLoginComplete(ApiServiceResult<UserModelAfterLoginV3> result, bool isGoogleLogin)
		{
			if (result.Payload != null) {
				// A null handle is normalized to empty before it is saved locally.
				if (result.Payload.UserHandle == null)
					result.Payload.UserHandle = string.Empty;

				await ProcessLoginResponse(result);
			}
			else {
				var rm = new RegisterModel {
					UserHandle = "",
					Password = _generatedPassword,
					ConfirmPassword = _generatedPassword
				};
				
				if (isGoogleLogin) {
					rm.Email = _googleUser.email;
					rm.FirstName = !string.IsNullOrWhiteSpace(_googleUser.given_name) ? _googleUser.given_name : null;
					rm.LastName = !string.IsNullOrWhiteSpace(_googleUser.family_name) ? _googleUser.family_name : null;
					// The gender comparison ignores case: "Male" maps to Male, "FEMALE" to Female,
					// any other non-blank value to None, and a blank value leaves UserGender
					// unset.
					if (!string.IsNullOrWhiteSpace(_googleUser.gender)) {
						if (_googleUser.gender.ToLower() == "male") {
							rm.UserGender = Gender.Male;
						}
						else if (_googleUser.gender.ToLower() == "female") {
							rm.UserGender = Gender.Female;
						}
						else {
							rm.UserGender = Gender.None;
						}
					}
					// At this point _currentToken is the provider user id set by HandleRequest,
					// and it is attached only when not blank.
					if (CheckToken(_currentToken)) {
						rm.GoogleProviderToken = _currentToken;
					}
				}
				else {
					rm.Email = _facebookUser.email;
					rm.FirstName = !string.IsNullOrWhiteSpace(_facebookUser.first_name) ? _facebookUser.first_name : null;
					rm.LastName = !string.IsNullOrWhiteSpace(_facebookUser.last_name) ? _facebookUser.last_name : null;
					if (!string.IsNullOrWhiteSpace(_facebookUser.gender)) {
						if (_facebookUser.gender.ToLower() == "male") {
							rm.UserGender = Gender.Male;
						}
						else if (_facebookUser.gender.ToLower() == "female") {
							rm.UserGender = Gender.Female;
						}
						else {
							rm.UserGender = Gender.None;
						}
					}
					if (CheckToken(_currentToken)) {
						rm.FacebookProviderToken = _currentToken;
					}
				}

				// The full model is saved, but the create request carries only the handle, email,
				// password and names; gender and provider tokens stay in the saved model.
				LoginManager.SaveRegisterModel(rm);
				var modelForCreate = new UserModelForCreate {
					UserHandle = rm.UserHandle, 
					Email = rm.Email, 
					Password = rm.Password, 
					FirstName = rm.FirstName, 
					LastName = rm.LastName,
				};
				var registerResult = await _dataManager.UserRegister(modelForCreate);
				HandleUserRegister(registerResult);
			}
		}

		/// <summary>
		/// On success it logs in with the email of whichever profile is set and the same generated
		/// password; exceptions from that login are shown as messages.
		/// </summary>
		private void HandleUserRegister(ServiceResult<RegisterModelResult> result)
		{
			if (result.Payload.Success) {
				// _googleUser is nulled whenever Facebook is used, so null here selects the
				// Facebook profile.
				var email = _googleUser == null ? _facebookUser.email : _googleUser.email;
				var lm = new LoginModel(email, _generatedPassword);
				var task = _dataManager.UserLogin(lm);
				task.ContinueWith(async t => {
				                  	try {
				                  		await ProcessLoginResponse(await t);
				                  	}
				                  	catch (Exception ex) {
				                  		InvokeHideProgress();
				                  		InvokeShowMessage(ErrorTitle, ex.Message);
				                  	}
				                  });
			}
			else {
				InvokeHideProgress();
				InvokeShowMessage(ErrorTitle, result.Payload.Error);
			}
		}

		/// <summary>
		/// Failures caused by a timeout or an exception get a generic message and are logged, and
		/// other failures go to HandleServerResultsFail. On success, tokens, names and photos are
		/// stored, photos are queued for sync, and services start before navigation.
		/// </summary>
		protected async Task ProcessLoginResponse(ApiServiceResult<UserModelAfterLoginV3> result)
		{
			if (result.Failure) {
				if (result.StatusCode == HttpStatusCode.RequestTimeout || result.Exception != null) {
					InvokeHideProgress();
					InvokeShowMessage(ErrorTitle, "Error contacting server");
					LoggingService.LogException(result.Exception, "Login failed");
				}
				else
					HandleServerResultsFail(result);

				return;
			}

			// A null payload is reported as bad credentials for password login. With external
			// auth it is reported as a failed authentication.
			if (result.Payload == null) {
				InvokeHideProgress();
				InvokeShowMessage(ErrorTitle, DidUseExternalAuth ? ErrorMessage : _invalidCredentialsMessage);
				return;
			}

			// Users lacking minimum profile data go to CompleteUserProfileViewModel, the rest go
			// to MainViewModel.
			bool shouldGoToLoginProfile = !result.Payload.HasMinimumProfileData;

			LoginManager.SaveLoginKeyLocally(result.Payload.ActiveJWTToken, result.Payload.Id, result.Payload.Email, result.Payload.UserHandle, result.Payload.RefreshToken);
			LoginManager.SaveUserFirstName(result.Payload.FirstName);
			LoginManager.SaveUserLastName(result.Payload.LastName);
			LoginManager.SaveCoverPhoto(result.Payload.BackgroundPhoto);
			if (!string.IsNullOrWhiteSpace(result.Payload.BackgroundPhoto)) {
				_imageSyncService.AddExpectedUserMediaFile(result.Payload.BackgroundPhoto);
			}
			LoginManager.SaveProfilePicture(result.Payload.ProfilePhoto);
			if (!string.IsNullOrWhiteSpace(result.Payload.ProfilePhoto)) {
				_imageSyncService.AddExpectedUserMediaFile(result.Payload.ProfilePhoto);
			}
			
			// Services start only after the credentials above are saved.
			Mvx.IoCProvider.Resolve<IZaldevanServiceBootstrapper>().StartServices();
			LoggingService.LogEvent("Login");
			InvokeHideProgress();

			if (shouldGoToLoginProfile) {
				await ShowViewModelAsync<CompleteUserProfileViewModel>();
			}
			else {
				await ShowViewModelAsync<MainViewModel>();
			}
		}

		/// <summary>
		/// A parsed result maps to fixed text, and a parsed value outside the five listed cases
		/// throws ArgumentException. An unparsed "Forbidden" counts as bad credentials, and any
		/// other unparsed text is shown as is under "Error".
		/// </summary>
		protected void HandleServerResultsFail(ServiceResult<UserModelAfterLoginV3> result)
		{
			EnumServerResult eOut;
			bool bParsed = Enum.TryParse(result.FailureMessage, out eOut);
			InvokeHideProgress();
			if (bParsed) {
				switch (eOut) {
					case EnumServerResult.TimedOut:
						InvokeShowMessage(ErrorTitle, "Server Timed Out");
						break;
					case EnumServerResult.NotFound:
						InvokeShowMessage(ErrorTitle, "Service not found");
						break;
					case EnumServerResult.NoNetwork:
						InvokeShowMessage(ErrorTitle, "No Internet Service Available");
						break;
					case EnumServerResult.Error:
						InvokeShowMessage(ErrorTitle, "Error contacting server");
						break;
					case EnumServerResult.InvalidLoginCredientials:
						InvokeShowMessage(ErrorTitle, _invalidCredentialsMessage);
						break;
					default:
						throw new ArgumentException($"Unknown Server Result: {result.FailureMessage}");
				}
			}
			else if (result.FailureMessage == "Forbidden") {
				InvokeShowMessage(ErrorTitle, _invalidCredentialsMessage);
			}
			else {
				InvokeShowMessage("Error", result.FailureMessage);
			}
		}

		private void HandleAuthComplete(AuthenticatorCompletedEventArgs ge, bool isGoogleLogin)
		{
			HandleRequest(isGoogleLogin, (isGoogleLogin) ? _googleRequestUri : _facebookRequestUri, ge.Account);
		}

		private void HandleRequest(bool isGoogleLogin, Uri requestUri, Account accountToUse)
		{
			// Passing the account makes Xamarin.Auth sign the GET with that account's token.
			var request = new OAuth2Request("GET", requestUri, null, accountToUse);
			request.GetResponseAsync().ContinueWith(t => {
				InvokeShowProgress(null, null);
				// The continuation runs whether or not the request faulted, so the exception is
				// checked before Result is read.
				if (t.Exception == null) {
					var source = t.Result.GetResponseText();
					_generatedPassword = Utilities.GenerateToken(8);

					if (isGoogleLogin) {
						_googleUser = JsonConvert.DeserializeObject<GoogleUserObject>(source);
						// The other provider's user is cleared, and later steps such as
						// HandleUserRegister rely on that null to tell the providers apart.
						_facebookUser = null; //In case we've gone back and forth
						_currentToken = _googleUser.id;
					}
					else {
						_facebookUser = JsonConvert.DeserializeObject<FacebookUserObject>(source);
						_googleUser = null; //In case we've gone back and forth
						_currentToken = _facebookUser.id;
					}

					if (!CheckToken(_currentToken)) {
						InvokeHideProgress();
						InvokeShowMessage(ErrorTitle, ErrorMessage);
						return;
					}

					// The Account is passed in but not used by TryExternalLogin.
					TryExternalLogin(accountToUse, isGoogleLogin ? Google : Facebook, isGoogleLogin, _googleUser, _facebookUser);
				}
				else {
					InvokeHideProgress();
					InvokeShowMessage(ErrorTitle, ErrorMessage);
				}
			});
		}

		#region Google

		private void LoginWithGoogle()
		{
			// The progress shown here is hidden again by ShowAuthenticator once the auth view is
			// requested.
			InvokeShowProgress(null, null);
			DidUseExternalAuth = true;
			SetUpAuthView(true, _googleClientID, _googleClientSecret, _googleScope, _googleAuthorize, _googleRedirect, _googleTokenUri);
			ShowAuthenticator();
		}

		#endregion

		#region Facebook

		private async Task LoginWithFacebook()
		{
			InvokeShowProgress(null, null);
			DidUseExternalAuth = true;
			LoggingService.LogEvent("StartLoginWithFacebook");
			try {
				//	ACTUALLY LOGIN
				var user = await _facebook.LoginAsync(ViewDestroyedCancellationTokenSource.Token);
				var props = new Dictionary<string, string> {
					{"UserEmail", user?.email},
					{"FirstName", user?.first_name},
					{"LastName", user?.last_name},
				};
				LoggingService.LogEvent("LoginWithFacebookAfterFacebookDialog", analyticsProperties: props);

				// The native Facebook profile supplies the provider id sent as ProviderKey.
				_facebookUser = user;
				_googleUser = null;
				// When the SDK returns no user, the id is null and the request is still sent with
				// that key.
				_currentToken = user?.id;
				_generatedPassword = Utilities.GenerateToken(8);
				TryExternalLogin(null, Facebook, false, null, user);
			}
			catch (Exception e) {
				if (!(e is OperationCanceledException))
					LoggingService.LogException(e, "Error on Facebook login attempt");
				
				InvokeHideProgress();
			}
		}

		#endregion

		private async void TryExternalLogin(Account account, string providerType, bool isGoogleLogin, GoogleUserObject googleUserObject, FacebookUserObject facebookUserObject)
		{
			var props = new Dictionary<string, string> {
				{"provider", providerType},
			};
			LoggingService.LogEvent("TryExternalLogin", analyticsProperties: props);

			// The profile of the provider not in use is null.
			var lm = new ExternalLoginModel {
				Provider = providerType,
				ProviderKey = _currentToken,
				Google = googleUserObject,
				Facebook = facebookUserObject
			};

			var result = await _dataManager.UserExternalLogin(lm);
			HandleExternalLoginResult(result, isGoogleLogin);
		}

		/// <summary>
		/// Rejects null, empty and whitespace, so "", "  " and null all give false.
		/// </summary>
		private bool CheckToken(string token)
		{
			if (token == null) return false;
			if (string.IsNullOrWhiteSpace(token)) return false;
			return true;
		}

		private void TryToGetToken(Account account, out string token)
		{
			if (account == null) {
				token = "";
			}
			else {
				if (!account.Properties.TryGetValue("access_token", out token)) {
					token = "";
				}
			}
		}

		private void ShowAuthenticator()
		{
			InvokeHideProgress();
			// Auth2 is passed by reference to the event arguments.
			ShowAuthView?.Invoke(this, new AuthEventArgs(ref Auth2));
		}

		public IMvxCommand SiwaCommand => new MvxCommand(HandleSiwaButtonPressed);
		
		/// <summary>
		/// The view receives the action; OnSuccess receives a SiwaModel and OnFailure receives
		/// error text.
		/// </summary>
		public void HandleSiwaButtonPressed()
		{
			TaskCompletionSource<SiwaModel> tsc = new TaskCompletionSource<SiwaModel>();
			var act = new SiwaAction {
				OnSuccess = a => HandleSiwaSuccess(a),
				OnFailure = e => HandleSiwaError(e)
			};
			_siwaInteraction.Raise(act);
		}

		private Task HandleSiwaError(string error)
		{
			return Task.CompletedTask;
		}

		private async Task HandleSiwaSuccess(SiwaModel siwaModel)
		{	
			InvokeShowProgress(null, null);
			var apiResult = await ApiService.SignInWithApple(siwaModel);

			// A NotFound failure prompts the user, and choosing the manage option opens the Apple
			// ID account page.
			if (apiResult.Failure && apiResult.StatusCode == HttpStatusCode.NotFound) {
				InvokeHideProgress();
				var manage = "Manage Apple Id";
				var choice = await ShowPrompt("Error", "You must stop using your Apple ID with ANGLR before using Sign in with Apple again.", manage, "Cancel");
				if (choice == manage) {
					InvokeWebUrl("https://appleid.apple.com/account/manage");
				}
			}
			else {
				// Passing the Apple flag makes a success without a payload count as Error instead
				// of leading to registration.
				HandleExternalLoginResult(apiResult, false, true);
			}
		}
	}
}
