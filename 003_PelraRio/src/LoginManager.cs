/*
 * Keeps the signed-in user's session and profile details in a key-value preference store, resolved
 * once from the MvvmCross container when the class is first touched. Getters read stored strings
 * and turn missing values into empty strings; the setters write back under the names in Keys.
 * Startup calls Logout whenever the user id, login token or refresh token is blank, so a
 * half-saved session is cleared before any reader sees it. SaveLoginKeyLocally stores a whole
 * session at once, while the other setters each touch a single key.
 */
using System;
using PelraRio.OldModels;
using Microsoft.Extensions.Logging;
using MvvmCross;
using Newtonsoft.Json;

namespace PelraRio
{
	public class LoginManager
	{
		/// <summary>
		/// Preference key names. Stored values are looked up by these exact strings, so renaming
		/// one orphans whatever a device already saved under the old name.
		/// </summary>
		private struct Keys
		{
			public static readonly string LOGIN_TOKEN = "LoginToken";
			public static readonly string REFRESH_TOKEN = "RefreshToken";
			public static readonly string USER_ID = "UserID";
			public static readonly string USER_EMAIL = "UserEmail";
			public static readonly string USER_HANDLE = "UserHandle";
			public static readonly string REGISTER_MODEL = "ExternalLoginModel";
			public static readonly string LOGIN_FIRST_NAME = "UserFirstName";
			public static readonly string LOGIN_LAST_NAME = "UserLastName";
			public static readonly string GOOGLE = "Google";
			public static readonly string MUST_GO_TO_PROFILE = "NeedsProfile";
			public static readonly string PROFILE_PICTURE = "ProfilePicture";
			public static readonly string COVER_PHOTO = "CoverPhoto";
			public static readonly string USER_SIGN_IN_WITH = "UserSignInWith";
		}

		/// <summary>
		/// Assigned only in the static constructor. The PreferencesProvider wrapper throws instead
		/// of handing out null.
		/// </summary>
		private static readonly IPreferencesProvider? _preferencesProvider;

		private static IPreferencesProvider PreferencesProvider =>
			_preferencesProvider ?? throw new Exception($"{nameof(IPreferencesProvider)} has not been resolved!");

		public static string EncryptionString { get; } = "ENCRYPTION_KEY_PLACEHOLDER";

		/// <summary>
		/// Used to determine any option for Sign in with service after we log the user out. Like previous sign in option e.g: Facebook / Google
		/// </summary>
		public static readonly string ZALDEVANAccount = "ZALDEVANAccount";
		public static readonly string SignInWithFacebook = "SignInWithFacebook";
		public static readonly string SignInWithGoogle = "SignInWithGoogle";
		public static readonly string SignInWithApple = "SignInWithApple";

		/// <summary>
		/// Runs on first use of any LoginManager member, so the MvvmCross IoC container must
		/// already hold an IPreferencesProvider. Any failure comes out wrapped, as a
		/// TypeInitializationException by runtime rules, and the class stays unusable afterwards.
		/// </summary>
		static LoginManager()
		{
			try
			{
				_preferencesProvider = Mvx.IoCProvider.Resolve<IPreferencesProvider>() ?? throw new Exception($"Failed to resolve {nameof(IPreferencesProvider)} in LogingManager constructor");

				//user is not logged in if any of these are initially empty
				if(string.IsNullOrWhiteSpace(UserId) ||
				   string.IsNullOrWhiteSpace(LoginToken) ||
				   string.IsNullOrWhiteSpace(RefreshToken))
				{
					// Blanks the session so that UserIsLoggedIn reads false; for example, a stored
					// UserId with a blank RefreshToken is wiped here, and a "Logout" event is
					// logged at startup.
					Logout();
				}
			}
			catch(Exception ex)
			{
				throw new Exception("Failed to initialize LogingManager", ex);
			}
		}

		/// <summary>
		/// Missing keys become empty strings, so every string getter built on this returns
		/// non-null.
		/// </summary>
		private static string GetPreference(string key) => PreferencesProvider.GetPreferenceString(key) ?? string.Empty;

		public static string LoginToken => GetPreference(Keys.LOGIN_TOKEN);

		public static string RefreshToken => GetPreference(Keys.REFRESH_TOKEN);

		public static string UserId => GetPreference(Keys.USER_ID);

		public static string UserEmail => GetPreference(Keys.USER_EMAIL);

		/// <summary>
		/// The prefix is always added, so an unset handle reads as "@" rather than as empty.
		/// </summary>
		public static string UserHandle => "@" + GetPreference(Keys.USER_HANDLE);
		
		/// <summary>
		/// Only UserId is checked here; the tokens play no part.
		/// </summary>
		public static bool UserIsLoggedIn => !string.IsNullOrWhiteSpace(UserId);

		public static string UserFirstName
		{
			// Whitespace-only names come back as empty; any other stored value comes back trimmed
			// of surrounding spaces.
			get => string.IsNullOrWhiteSpace(GetPreference(Keys.LOGIN_FIRST_NAME)) ? "" : GetPreference(Keys.LOGIN_FIRST_NAME).Trim();
		}

		public static string UserLastName
		{
			get => string.IsNullOrWhiteSpace(GetPreference(Keys.LOGIN_LAST_NAME)) ? "" : GetPreference(Keys.LOGIN_LAST_NAME).Trim();
		}


		/// <summary>
		/// Falls back to the last name when no first name is stored, and gives empty if neither is
		/// stored.
		/// </summary>
		public static string FormattedUserName => string.IsNullOrEmpty(UserFirstName) ? UserLastName : UserFirstName;

		/// <summary>
		/// Trim drops the joining space when either part is empty, so a stored last name alone
		/// gives just that name.
		/// </summary>
		public static string FormattedFirstAndLastName => (UserFirstName + " " + UserLastName).Trim();

		public static bool ProfilePageNeedsToShow => PreferencesProvider.GetPreferenceBool(Keys.MUST_GO_TO_PROFILE);

		public static string ProfilePicture => GetPreference(Keys.PROFILE_PICTURE);

		public static string CoverPhoto => GetPreference(Keys.COVER_PHOTO);

		public static string UserSignInWith => GetPreference(Keys.USER_SIGN_IN_WITH);

		/// <summary>
		/// Blanks the token, identity, name and sign-in method keys. The register model, profile
		/// flag, profile picture and cover photo keep their values.
		/// </summary>
		public static void Logout()
		{
			PreferencesProvider.SavePreferenceString(Keys.LOGIN_TOKEN, string.Empty);
			PreferencesProvider.SavePreferenceString(Keys.USER_ID, string.Empty);
			PreferencesProvider.SavePreferenceString(Keys.USER_EMAIL, string.Empty);
			PreferencesProvider.SavePreferenceString(Keys.USER_HANDLE, string.Empty);
			PreferencesProvider.SavePreferenceString(Keys.REFRESH_TOKEN, string.Empty);

			PreferencesProvider.SavePreferenceString(Keys.LOGIN_FIRST_NAME, string.Empty);
			PreferencesProvider.SavePreferenceString(Keys.LOGIN_LAST_NAME, string.Empty);
			PreferencesProvider.SavePreferenceString(Keys.USER_SIGN_IN_WITH, string.Empty);

			LoggingService.LogEvent("Logout");
		}

		/// <summary>
		/// Writes the tokens first, then the id, email and handle, then passes the same identity to
		/// LoggingService.
		/// </summary>
		public static void SaveLoginKeyLocally(string loginToken, string userId, string userEmail, string userHandle, string refreshToken)
		{
			SaveJwt(loginToken, refreshToken);

			PreferencesProvider.SavePreferenceString(Keys.USER_ID, userId);
			PreferencesProvider.SavePreferenceString(Keys.USER_EMAIL, userEmail);
			PreferencesProvider.SavePreferenceString(Keys.USER_HANDLE, userHandle);

			LoggingService.SetUserInfo(userId, userEmail,userHandle);
		}

		public static void SaveJwt(string jwt, string refreshToken)
		{
			PreferencesProvider.SavePreferenceString(Keys.LOGIN_TOKEN, jwt);
			PreferencesProvider.SavePreferenceString(Keys.REFRESH_TOKEN, refreshToken);
		}

		public static RegisterModel GetRegisterModel()
		{
			string regModelString = PreferencesProvider.GetPreferenceString(Keys.REGISTER_MODEL);

			// An absent or blank entry gives null rather than an empty model. Anything else is
			// deserialized with Newtonsoft.Json, matching SaveRegisterModel.
			if(string.IsNullOrWhiteSpace(regModelString))
				return null;

			return JsonConvert.DeserializeObject<RegisterModel>(regModelString);
		}

		public static void SaveUserFirstName(string name) => PreferencesProvider.SavePreferenceString(Keys.LOGIN_FIRST_NAME, name);
		public static void SaveUserLastName(string name) => PreferencesProvider.SavePreferenceString(Keys.LOGIN_LAST_NAME, name);
		public static void SaveUserHandle(string handle) => PreferencesProvider.SavePreferenceString(Keys.USER_HANDLE, handle);
		public static void SaveRegisterModel(RegisterModel details) => PreferencesProvider.SavePreferenceString(Keys.REGISTER_MODEL, JsonConvert.SerializeObject(details));

		/// <summary>
		/// Boolean flag read back by ProfilePageNeedsToShow.
		/// </summary>
		public static void SetUserMustGoToProfile() => PreferencesProvider.SavePreferenceBool(Keys.MUST_GO_TO_PROFILE, true);
		public static void ClearUserMustGoToProfile() => PreferencesProvider.SavePreferenceBool(Keys.MUST_GO_TO_PROFILE, false);
		public static void SaveProfilePicture(string imageName) => PreferencesProvider.SavePreferenceString(Keys.PROFILE_PICTURE, imageName);
		public static void SaveCoverPhoto(string imageName) => PreferencesProvider.SavePreferenceString(Keys.COVER_PHOTO, imageName);

		public static void SignInWith(string signInWithName) => PreferencesProvider.SavePreferenceString(Keys.USER_SIGN_IN_WITH, signInWithName);

		public static void SaveUserEmail(string userEmail) => PreferencesProvider.SavePreferenceString(Keys.USER_EMAIL, userEmail);
	}
}
