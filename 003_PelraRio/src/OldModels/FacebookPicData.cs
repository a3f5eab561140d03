namespace PelraRio.OldModels
{
	/// <summary>
	/// Facebook picture size, link and silhouette flag.
	/// </summary>
	public class FacebookPicData
	{
		public float Height { get; set; }
		public float Width { get; set; }
		//Link to picture
		public string Url { get; set; }
		//Is this the default silohette?
		public bool is_silhouette { get; set; }
	}
}
