namespace PelraRio.OldModels
{
	/// <summary>
	/// Google sign-in data grouped as id, token and profile.
	/// </summary>
	public class GoogleLoginModel
	{
		//Google Id
		public string GoogleId { get; set; }
		//Token Object
		public TokenObj TokenObj { get; set; }
		//Profile Object
		public ProfileObj ProfileObj { get; set; }
	}
}
