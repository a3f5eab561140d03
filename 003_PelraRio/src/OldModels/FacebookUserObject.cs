/*
 * Facebook user profile fields with snake_case names, plus nested location and picture objects.
 */
namespace PelraRio.OldModels
{
	public class FacebookUserObject 
	{
		public string id { get; set; }
		public string email { get; set; }
		public UserLocation location { get; set; }
		public string first_name { get; set; }
		public string last_name { get; set; }
		public string gender { get; set; }
		public FacebookPicture Picture { get; set; }
	}
}
