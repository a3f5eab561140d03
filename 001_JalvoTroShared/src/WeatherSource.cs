/*
 * Weather sources, with App at zero as the default and BackFill at one.
 */
namespace JalvoTro.Shared
{
    public enum WeatherSource
    {
        App = 0,
        BackFill = 1
    }
}
