namespace PelraRio.OldModels
{
	/// <summary>
	/// Email and password sign-in request.
	/// </summary>
	public class LoginModel : ClientBaseModel
	{
		//Email for login; mandatory
		public string Email { get; set; }
		//Password for login; mandatory
		public string Password { get; set; }
		//Session (JWT / Cookie) lasts or not
		public bool RememberMe { get; set; }
		public LoginModel(string email, string password)
		{
			Email = email;
			Password = password;
			// Always requests a lasting session.
			RememberMe = true;
		}
	}
}
