/*
 * Google user profile fields with snake_case names, including an email verification flag, display
 * names and a picture link.
 */
namespace PelraRio.OldModels
{
	public class GoogleUserObject
	{
		public string id { get; set; }
		public string email { get; set; }
		public bool verified_email { get; set; }
		public string name { get; set; }
		public string given_name { get; set; }
		public string family_name { get; set; }
		public string link { get; set; }
		public string picture { get; set; }
		public string gender { get; set; }
	}
}
