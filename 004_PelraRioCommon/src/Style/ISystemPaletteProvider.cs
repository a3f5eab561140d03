/*
 * Reports whether the current system palette is Dark or Light.
 */
namespace PelraRio.Common.Style
{
    public interface ISystemPaletteProvider
    {
        SystemPalette Current { get; }

        enum SystemPalette
        {
            Dark,
            Light
        }
    }
}
