/*
 * Holds a token's expires_in value as an integer.
 */
namespace PelraRio.OldModels
{
	public class TokenObj
	{
		public int expires_in { get; set; }
	}
}
