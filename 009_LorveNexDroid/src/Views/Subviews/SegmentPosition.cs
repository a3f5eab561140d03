/*
 * Marks a segment as the left, middle or right one in a row.
 */
namespace LorveNex.Droid.Views.Subviews
{
    public enum SegmentPosition
    {
        Left,
        Middle,
        Right
    }
}
