/*
 * Picks the palette for the device's light or dark setting; every path shown returns a new
 * LightBluePalette, including when there is no provider or no current value.
 */
using MvvmCross;
using System;

namespace PelraRio.Common.Style
{
    public static class SystemPaletteProvider
    {
        public static IAppColorPalette GetPaletteRequestedByDeviceOS()
        {
            IAppColorPalette palette = new LightBluePalette();
            try
            {
                var systemPaletteProvider = Mvx.IoCProvider.Resolve<ISystemPaletteProvider>()?.Current;
                if (systemPaletteProvider == null)
                    return palette;

                switch (systemPaletteProvider.Value)
                {
                    case ISystemPaletteProvider.SystemPalette.Light:
                        break;
                    case ISystemPaletteProvider.SystemPalette.Dark:
                        break;
                }
            }
            catch (Exception e)
            {
                // Failures are logged with a note on whether the IoC provider itself was null, and
                // the default palette is still returned.
                string message = $"GetPaletteRequestedByDeviceOS method: Mvx.IocProvider is null: {Mvx.IoCProvider == null}";
                LoggingService.LogException(e, message);
            }

            return palette;
        }
    }
}
