namespace LorveNex.Droid.Converters
{
    /// <summary>
    /// Names of the converters that turn a bool into a view value: VisibilityId shows the view for
    /// true and hides it (gone) for false.
    /// </summary>
    public static class GenericBooleanConverter
    {
        public const string VisibilityId = "Visibility";
    }
}
