/*
 * Holds a map's initial latitude and longitude, which only subclasses can set.
 */
namespace PelraRio.Common.Services.Mapping
{
  public class MapInit
  {
    public double InitialLatitude { get; protected set; }
    public double InitialLongitude { get; protected set; }
  }
}
