/*
 * Picks the light or dark system palette from the app context's current UI mode, evaluated anew on
 * each read.
 */
using Android.App;
using Android.Content.Res;
using PelraRio.Common.Style;

namespace LorveNex.Droid.Plugins
{
    /// <summary>
    /// Dark while the phone's night mode is on.
    /// </summary>
    public class SystemPaletteProviderDroid : ISystemPaletteProvider
    {
        /// <summary>
        /// Only the night bits are compared, so both NightNo and NightUndefined give Light.
        /// </summary>
        public ISystemPaletteProvider.SystemPalette Current
            => (Application.Context.Resources.Configuration.UiMode & UiMode.NightMask) == UiMode.NightYes
                ? ISystemPaletteProvider.SystemPalette.Dark
                : ISystemPaletteProvider.SystemPalette.Light;
    }
}
