/*
 * Map start coordinates, stored at construction through MapInit's protected setters.
 */
namespace PelraRio.Common.Services.Mapping
{
  public class GoogleMapInit : MapInit
  {
    public GoogleMapInit(double initialLatitude, double initialLongitude) : base()
    {
      InitialLatitude = initialLatitude;
      InitialLongitude = initialLongitude;
    }
  }
}
