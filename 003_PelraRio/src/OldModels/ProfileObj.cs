/*
 * Google profile details: id, image link, email, and the full, given and family names.
 */
namespace PelraRio.OldModels
{
	public class ProfileObj
	{
		public string GoogleId { get; set; }
		public string ImageUrl { get; set; }
		public string Email { get; set; }
		public string Name { get; set; }
		public string GivenName { get; set; }
		public string FamilyName { get; set; }
	}
}
