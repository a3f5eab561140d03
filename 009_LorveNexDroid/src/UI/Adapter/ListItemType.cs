/*
 * Distinguishes section rows from item rows in a list. Section is 0 and Item is 1.
 */
namespace LorveNex.Droid.UI.Adapter
{
    public enum ListItemType
    {
        Section = 0,
        Item
    }
}
