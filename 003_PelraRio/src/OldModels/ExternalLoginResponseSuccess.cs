using System;

namespace PelraRio.OldModels
{
	/// <summary>
	/// Successful external sign-in reply with the token and the profile.
	/// </summary>
	public class ExternalLoginResponseSuccess
	{
		//UserID
		public string Id { get; set; }
		//Their Active JWT Token
		public string ActiveJWTToken { get; set; }
		//First name
		public string FirstName { get; set; }
		//Last name
		public string LastName { get; set; }
		//State object (nullable)
		public StatePayload State { get; set; }
		//City
		public string City { get; set; }
		//Zipcode
		public string ZipCode { get; set; }
		//Email
		public string Email { get; set; }
		//Gender
		public int Gender { get; set; }
		//Date of birth
		public DateTime Birthday { get; set; }
		//Picture link
		public string ProfilePhoto { get; set; }
		//Background link
		public string BackgroundPhoto { get; set; }
	}
}
