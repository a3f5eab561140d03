/*
 * Profile fields for a user, including password and photo names, on top of the device and app
 * details inherited from ClientBaseModel.
 */
namespace PelraRio.OldModels
{
	public class ClientProfileUpdateModel : ClientBaseModel
	{
		public string UserID { get; set; }
		public string FirstName { get; set; }
		public string LastName { get; set; }
		public string UserHandle { get; set; }
		public string Email { get; set; }
		public string ZipCode { get; set; }
		public string ProfilePicture { get; set; }
		public string BackgroundPhoto { get; set; }
		public string Password { get; set; }
	}
}
