/*
 * Latitude/longitude box whose Width and Height are distances in kilometres, computed by
 * MappingUtilities.Distance.
 */
namespace PelraRio.Common.Services.Mapping
{
  public class Rect
  {
    public double SouthLat { get; set; }
    public double NorthLat { get; set; }
    public double WestLong { get; set; }
    public double EastLong { get; set; }
    /// <summary>
    /// Width runs along the southern edge from WestLong to EastLong. Height runs up the western
    /// edge from SouthLat to NorthLat.
    /// </summary>
    public double Width => MappingUtilities.Distance(SouthLat, WestLong, SouthLat, EastLong, MappingUtilities.DistanceUnits.Kilometers);
    public double Height => MappingUtilities.Distance(SouthLat, WestLong, NorthLat, WestLong, MappingUtilities.DistanceUnits.Kilometers);
    
    public Rect(double southLat, double northLat, double westLong, double eastLong)
    {
      SouthLat = southLat;
      NorthLat = northLat;
      WestLong = westLong;
      EastLong = eastLong;
    }

    public override string ToString()
    {
      return $"SW: ({SouthLat}, {WestLong}), NE: ({NorthLat}, {EastLong})";
    }
  }
}
