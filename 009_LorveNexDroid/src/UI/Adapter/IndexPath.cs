/*
 * Holds a row's flat position with its section, optional item index and type.
 */
namespace LorveNex.Droid.UI.Adapter
{
	public class IndexPath
	{
		public int OriginalPosition { get; set; }
		public int SectionIndex { get; set; }
		public int? ItemIndex { get; set; }
		public ListItemType ItemType { get; set; }
		public IndexPath()
		{
		}
	}
}
