namespace FontAwesome
{
    /// <summary>
    /// Glyphs of the solid Font Awesome set ("FA-PS"/"FA-FS" fonts) that the XAML names.
    /// </summary>
    public static class FontAwesomeSolid
    {
        public const string User = "\uf007";
    }

    /// <summary>
    /// Short names of the same solid glyphs.
    /// </summary>
    public static class Fas
    {
        public const string ChevronLeft = "\uf053";
    }
}
