namespace PelraRio.Common.Services.Mapping
{
    /// <summary>
    /// The Google Maps SDK; the Android head provides it.
    /// </summary>
    public interface IGMapsService : IMapSdk
    {
    }
}
