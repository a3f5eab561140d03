/*
 * Id, abbreviation and name of one state.
 */
namespace PelraRio.OldModels
{
	public class StatePayload
	{
		public int Id { get; set; }
		public string Abbreviation { get; set; }
		public string Name { get; set; }
	}
}
