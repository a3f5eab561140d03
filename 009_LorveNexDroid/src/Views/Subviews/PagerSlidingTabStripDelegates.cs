/*
 * Delegate signatures for a sliding tab strip's events: scroll state changes, scrolling, page
 * selection and tab reselection. Each has its own args type.
 */
namespace LorveNex.Droid.Views.Subviews
{
    public delegate void PageScrollStateChangedEventHandler(object sender, PageScrollStateChangedEventArgs args);

    public delegate void PageScrolledEventHandler(object sender, PageScrolledEventArgs args);

    public delegate void PageSelectedEventHandler(object sender, PageSelectedEventArgs args);

    public delegate void TabReselectedEventHandler(object sender, TabReselectedEventArgs args);
}
