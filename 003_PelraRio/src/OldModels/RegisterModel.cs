using System;

namespace PelraRio.OldModels
{
	/// <summary>
	/// Sign-up details; LoginManager stores it as JSON, so renaming properties loses saved drafts.
	/// </summary>
	public class RegisterModel : ClientBaseModel
	{
		//Email
		public string Email { get; set; }
		//First Name
		public string FirstName { get; set; }
		//Last Name
		public string LastName { get; set; }
		//City
		public string City { get; set; }
		//Zip
		public string ZipCode { get; set; }
		//Angler Score
		public string AnglerScore { get; set; }
		//Password
		public string Password { get; set; }
		//ConfirmPassword
		public string ConfirmPassword { get; set; }
		//UserHandle (nullable)
		public string UserHandle { get; set; }
		//UserGender (nullable)
		public Gender UserGender { get; set; }
		//Birthday (nullable)
		public DateTime? Birthday { get; set; }
		//ProfilePhoto as a base64 string (nullable)
		public string ProfilePicture { get; set; }
		//StateID (nullable)
		public int? StateID { get; set; }
		//Facebook Provider token
		public string FacebookProviderToken { get; set; }
		//Google Provider token
		public string GoogleProviderToken { get; set; }

		public RegisterModel()
		{
		}

		/// <summary>
		/// The username argument fills UserHandle.
		/// </summary>
		public RegisterModel(string username, string email, string firstName, string lastName, string password, string confirmPassword)
		{
			UserHandle = username;
			Email = email;
			FirstName = firstName;
			LastName = lastName;
			Password = password;
			ConfirmPassword = confirmPassword;
		}

		/// <summary>
		/// One shared instance for the whole app; it is readonly but its fields can still be
		/// changed.
		/// </summary>
		public static readonly RegisterModel CurrentRegisterModel = new RegisterModel();
	}
}
