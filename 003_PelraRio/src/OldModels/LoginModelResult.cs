using System.Collections.Generic;

namespace PelraRio.OldModels
{
	/// <summary>
	/// Sign-in reply; Token is only meaningful when Success is true.
	/// </summary>
	public class LoginModelResult
	{
		//Error message if login failed
		public string Error { get; set; }
		//Success determinant: If the user logged in successfully (response contains a payload) or not.
		public bool Success { get; set; }
		//The token payload; only set if login was succesfull; otherwise leave this empty
		public string Token { get; set; }
		//Roles for the user
		public List<string> Roles { get; set; }
		//User id
		public string UserID { get; set; }
		//User handle
		public string UserHandle { get; set; }
		//User email
		public string UserEmail { get; set; }
		//First login
		public bool? IsFirstLogin { get; set; }
		//User first name
		public string UserFirstName { get; set; }
		//User last name
		public string UserLastName { get; set; }
	}
}
