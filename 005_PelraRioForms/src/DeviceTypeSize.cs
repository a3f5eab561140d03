namespace PelraRio.Forms
{
    /// <summary>
    /// Screen width class; App picks the matching style set.
    /// </summary>
    public enum DeviceTypeSize
    {
        Small,
        Midsize,
        Regular,
        Large
    }
}
