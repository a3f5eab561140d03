/*
 * Drives the sign-in screen, which offers a username and password form plus four sign-in bars.
 * Initialize builds the bars, wires the authenticator event and sets the password-visibility flag,
 * so it must run before the bars are bound. The form path checks the fields, marks the account
 * type, sends the login request with the view's cancellation token and hands the response to
 * ProcessLoginResponse. The external bars hand off to commands inherited from the base class.
 */
using JalvoTro.Web.Api.Models;
using JalvoTro.Web.Api.Models.User;
using PelraRio.Common.Managers;
using PelraRio.Common.Models.Interaction;
using PelraRio.Common.Services;
using PelraRio.Common.Style;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using Plugin.Connectivity;
using Xamarin.Auth;
using Xamarin.Forms;
using static PelraRio.Common.ViewModels.ViewModelBase;
using ColorConverters = Xamarin.Essentials.ColorConverters;
using Task = System.Threading.Tasks.Task;

namespace PelraRio.Common.ViewModels.Login
{
	public class LoginViewModel : ExternalAuthenticationViewModelBase
	{
		public string Title
		{
			get;
		} = "Sign In";
		public string ForgotPasswrodLabel
		{
			get;
		} = "Forgot your password?";
		private string LoginErrorTitle
		{
			get;
		} = "Login Error";


		private bool _isPasswordShow;
		/// <summary>
		/// Set from the ShowAuthView event on the main thread; null until that event fires.
		/// </summary>
		public OAuth2Authenticator Auth2;

		private SocialBarViewModel _facebookViewModel;
		private SocialBarViewModel _googleViewModel;
		private SocialBarViewModel _appleViewModel;
		private SocialBarViewModel _zaldevanViewModel;

		public string EmailPlaceHolder
		{
			get;
		} = "Username / Email";
		public string PasswordPlaceHolder
		{
			get;
		} = "Password";

		private string _username = string.Empty;
		private string _password = string.Empty;


		private readonly DataManager _dataManager = new DataManager();

		public LoginViewModel()
		{
            // The same interaction instance is stored in both base fields.
            _siwaInteraction = new MvvmCross.ViewModels.MvxInteraction<SiwaAction>();
            _siwaInteractionss = _siwaInteraction;
		}

        public override Task Initialize()
        {
			SetupSocialBar();
			// Subscribed here rather than in the constructor, so the handler is added on each
			// Initialize call.
			ShowAuthView += LoginViewModel_ShowAuthView;

			IsPasswordShow = true;
			return base.Initialize();
        }

		private void LoginViewModel_ShowAuthView(object sender, AuthEventArgs e)
		{
			InvokeOnMainThread(() =>
			{
				Auth2 = e.GetAuthenticator();
			});
		}

        public bool IsPasswordShow
		{
			get => _isPasswordShow;
			set
			{
				SetProperty(ref _isPasswordShow, value);
				RaisePropertyChanged(nameof(ShowHideIcon));
			}
		}
		/// <summary>
		/// With IsPasswordShow true, as set in Initialize, the icon is "eye-slash"; toggling
		/// switches it to "eye".
		/// </summary>
		public string ShowHideIcon => IsPasswordShow ? "eye-slash" : "eye";


		public SocialBarViewModel FacebookViewModel
		{
			get => _facebookViewModel;
			set => SetProperty(ref _facebookViewModel, value);
		}

		public SocialBarViewModel GoogleViewModel
		{
			get => _googleViewModel;
			set => SetProperty(ref _googleViewModel, value);
		}

		public SocialBarViewModel AppleViewModel
		{
			get => _appleViewModel;
			set => SetProperty(ref _appleViewModel, value);
		}

		public SocialBarViewModel ZALDEVANViewModel
		{
			get => _zaldevanViewModel;
			set => SetProperty(ref _zaldevanViewModel, value);
		}
		public System.Drawing.Color TextColColor { get => ColorPalette.PrimaryColor; }

		/// <summary>
		/// The SocialBarViewModel arguments are title, text color, background, font family, border
		/// color, icon color, command and icon name; the ZALDEVAN bar passes no icon name, so its
		/// BarIcon stays null.
		/// </summary>
		private void SetupSocialBar()
		{
			//Zaldevan
			ZALDEVANViewModel = new SocialBarViewModel(
											"Sign in with ZALDEVAN",
											ColorPalette.BackgroundColor,
											ColorPalette.PrimaryColor,
											"FA-PS",
											ColorConverters.FromHex("#FFFFFF"),
											ColorConverters.FromHex("#FFFFFF"),
											CommandToLogin);

			//Facebook
			FacebookViewModel = new SocialBarViewModel(
											"Sign in with Facebook",
											ColorPalette.BackgroundColor,
											ColorConverters.FromHex("#4267B2"),
											"FA-BR",
											ColorConverters.FromHex("#FFFFFF"),
											ColorConverters.FromHex("#FFFFFF"),
											FacebookLoginCommand,
											"facebook-f");

			//Google
			GoogleViewModel = new SocialBarViewModel(
											"Sign in with Google",
											ColorPalette.BackgroundColor,
											ColorConverters.FromHex("#DE5246"),
											"FA-BR",
											ColorConverters.FromHex("#FFFFFF"),
											ColorConverters.FromHex("#FFFFFF"),
											GoogleLoginCommand,
											"google");

			//Apple
			AppleViewModel = new SocialBarViewModel(
											"Sign in with Apple",
											ColorPalette.BackgroundColor,
                                            System.Drawing.Color.Black,
											"FA-BR",
                                            ColorConverters.FromHex("#FFFFFF"),
                                            ColorConverters.FromHex("#FFFFFF"),
                                            AppleLoginCommand,
											"Apple");
		}

		public string Username
		{
			get => _username;
			set
			{
				_username = value;
				// Username raises a change so ClearTextCommand empties the bound field; Password
				// raises none, so setting it in code does not update the view.
				RaisePropertyChanged(nameof(Username));
			}
		}
		public string Password
		{
			get => _password;
			set
			{
				_password = value;
			}
		}
		public string Version
        {
			get => DeviceSpecific.Version.ToString();
        }
		protected override Task CloseAsync()
		{
			// Runs the logout command before the base close.
			LogoutCommand.Execute();
			return base.CloseAsync();
		}
		public IMvxAsyncCommand CommandToLogin => new MvxAsyncCommand(AttemptToLogin);
		public IMvxCommand ShowHideTapCommand => new MvxCommand(ShowPassword);
		public IMvxCommand ClearTextCommand => new MvxCommand(ClearEmail);
		public IMvxAsyncCommand CommandToResetPassword => new MvxAsyncCommand(ShowViewModelAsync<ForgotPasswordViewModel>);
		public IMvxAsyncCommand FacebookLoginCommand => new MvxAsyncCommand(FacebookLogin);
		public IMvxAsyncCommand GoogleLoginCommand => new MvxAsyncCommand(GoogleLogin);
		public IMvxCommand AppleLoginCommand => new MvxCommand(AppleLogin);

		private void ShowPassword()
		{
			IsPasswordShow = !IsPasswordShow;
		}

		private void ClearEmail()
		{
			Username = string.Empty;
		}

		private Task FacebookLogin()
		{
			CommandLoginWithFacebook.Execute();
			return Task.CompletedTask;
		}

		private Task GoogleLogin()
		{
			CommandLoginWithGoogle.Execute();
			return Task.CompletedTask;
		}

        private void AppleLogin()
        {
            SiwaCommand.Execute();
		}

		private async Task AttemptToLogin()
		{
			// Cleared because this path is a direct account sign-in.
			DidUseExternalAuth = false;
			var errors = ValidateForm();

			if (string.IsNullOrWhiteSpace(errors))
			{
				InvokeShowProgress("Sign In", "Please wait...");
				// The username is trimmed before sending, but the password is sent as typed.
				var loginModel = new PelraRio.OldModels.LoginModel(Username.Trim(), Password);

				try
				{
					// Marked before the request, so the account type is recorded even if the login
					// then fails.
					LoginManager.SignInWith(LoginManager.ZALDEVANAccount);
                    var result = await _dataManager.UserLogin(loginModel, ViewDestroyedCancellationTokenSource.Token);
                    await ProcessLoginResponse(result);
				}
				catch (System.OperationCanceledException)
				{
				}
                catch (System.Exception e)
				{
					// Any other failure shows its exception message in the login error dialog.
					await ShowAcknowledgement(LoginErrorTitle, e.Message);
				}
				finally
				{
					// Runs even after cancellation, so the progress indicator never stays up.
					InvokeHideProgress();
				}
			}
			else
			{
				try
				{
					// Validation errors show one message and do not open the progress dialog.
					await ShowAcknowledgement(LoginErrorTitle, errors, ViewDestroyedCancellationTokenSource.Token);
				}
				catch (System.OperationCanceledException)
				{
				}
			}
		}

		/// <summary>
		/// Returns the first failing check: an empty or whitespace username fails before the
		/// password is checked, and both present gives an empty string.
		/// </summary>
		private  string ValidateForm()
		{
			if (Username.Trim().Length <= 0)
				return "Email is required.";

			if (Password.Trim().Length <= 0)
				return "Password is required.";

			return string.Empty;
		}
	}
}
