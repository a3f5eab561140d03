namespace PelraRio.OldModels
{
	/// <summary>
	/// Upload request carrying the file bytes encoded as a string.
	/// </summary>
	public class UserMediaUploadModel : ClientBaseModel
	{
		//User ID
		public string UserId { get; set; }
        //The name to save the file as
		public string Filename { get; set; }
        //The bytes of the file, encoded in a string
		public string FileBytesEncoded { get; set; }
    }
}
