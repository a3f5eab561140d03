/*
 * Pressure trend with explicit values. Steady is 0 and so is the enum's default.
 */
namespace JalvoTro.Web.Api.Models.Weather
{
    public enum BarometricPressureTrend
    {
        Steady = 0,
        Rising = 1,
        Falling = 2
    }
}
