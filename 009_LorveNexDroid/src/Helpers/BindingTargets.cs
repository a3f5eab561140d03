namespace LorveNex.Droid.Helpers
{
    /// <summary>
    /// Names of the view properties and events bindings target.
    /// </summary>
    public static class BindingTargets
    {
        public const string Click = "Click";
        public const string Visibility = "Visibility";
    }
}
