/*
 * Wraps a Facebook picture payload under a single Data field.
 */
namespace PelraRio.OldModels
{
	public class FacebookPicture
	{
		public FacebookPicData Data { get; set; }
	}
}
