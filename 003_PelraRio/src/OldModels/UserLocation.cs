/*
 * Id and name of a user's location.
 */
namespace PelraRio.OldModels
{
	public class UserLocation
	{
		public string id { get; set; }
		public string name { get; set; }
	}
}
