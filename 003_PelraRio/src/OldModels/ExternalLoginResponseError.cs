namespace PelraRio.OldModels
{
	/// <summary>
	/// Error reply for an external sign-in, naming what already exists.
	/// </summary>
	public class ExternalLoginResponseError
	{
		//Error message
		public string ErrorCode { get; set; }
		//Email in use when registering
		public string email { get; set; }
		//Provider ID in use when registering
		public string providerId { get; set; }
	}
}
