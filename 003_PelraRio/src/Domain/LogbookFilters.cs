/*
 * Id, title and icon name for one logbook filter entry.
 */
namespace PelraRio.Domain
{
	public class LogbookFilters
	{
		public int ID { get; set; }
		public string Title { get; set; }
		public string Icon { get; set; }
	}
}
