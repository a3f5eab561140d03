namespace LorveNex.Droid.Base
{
    /// <summary>
    /// One reading of a water gage as the toolkit lists it, e.g. "Flow" and "1,200 cfs".
    /// </summary>
    public class GageDataItemViewModel
    {
        public GageDataItemViewModel(string title, string value)
        {
            Title = title;
            Value = value;
        }

        public string Title { get; }

        public string Value { get; }
    }
}
