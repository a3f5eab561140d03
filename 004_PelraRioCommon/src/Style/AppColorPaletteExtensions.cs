/*
 * Manages which colour palette the app uses. A palette chosen by the user is saved by name in
 * preferences and registered as the IAppColorPalette singleton; with no saved choice, the palette
 * requested by the device OS is used. ColorPaletteChanged tells listeners which palette type to
 * apply, with the preferences provider as sender. Only types listed in the preference map can be
 * saved or restored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MvvmCross;

namespace PelraRio.Common.Style
{
    public static class AppColorPaletteExtensions
    {
        public static event EventHandler<Type> ColorPaletteChanged;

        /// <summary>
        /// Maps each palette type that can be saved to its stored name; a type missing here cannot
        /// be set.
        /// </summary>
        private static readonly Dictionary<Type, string> _preferenceMap = new Dictionary<Type, string>
        {
            {typeof(LightBluePalette), "LightBlue"},
        };

        private const string _savedPalettePreferenceKey = "PreferredAppColorPalette";

        public static void Set<T>() where T : IAppColorPalette, new() => Set(new T());

        public static void SetNewPalette(IAppColorPalette palette) => Set(palette);

        public static void Set(this IAppColorPalette palette)
        {
            // For a type not in the map, FirstOrDefault gives a default pair with a null value, so
            // nothing is saved, registered or announced.
            var paletteMapping = _preferenceMap.FirstOrDefault(x => x.Key == palette.GetType());
            if (paletteMapping.Value != null)
            {
                IPreferencesProvider prefs = Mvx.IoCProvider.Resolve<IPreferencesProvider>();
                prefs.SavePreferenceString(_savedPalettePreferenceKey, paletteMapping.Value);

                // A new instance of the mapped type is registered, not the palette object that was
                // passed in.
                Mvx.IoCProvider.RegisterSingleton(Activator.CreateInstance(paletteMapping.Key) as IAppColorPalette);
                // Only the type is sent, so listeners must create or look up the palette
                // themselves.
                ColorPaletteChanged?.Invoke(prefs, paletteMapping.Key);
            }
        }

        public static void HandleChangeRequestedFromOS()
        {
            IPreferencesProvider prefs = Mvx.IoCProvider.Resolve<IPreferencesProvider>();
            var storedPreference = prefs.GetPreferenceString(_savedPalettePreferenceKey);

            // If user selected a preferred specific palette then we stay with that
            // If the user is letting the system choose we then check which palette to use
            // and notify the change
            if (string.IsNullOrEmpty(storedPreference))
            {
                ColorPaletteChanged?.Invoke(prefs, SystemPaletteProvider.GetPaletteRequestedByDeviceOS().GetType());
            }
        }

        public static void ClearPreferred()
        {
            IPreferencesProvider prefs = Mvx.IoCProvider.Resolve<IPreferencesProvider>();
            // With the key removed, GetPreferred and HandleChangeRequestedFromOS follow the OS
            // again; the registered singleton is not changed here.
            prefs.RemovePreference(_savedPalettePreferenceKey);
            var systemPalette = SystemPaletteProvider.GetPaletteRequestedByDeviceOS();

            ColorPaletteChanged?.Invoke(prefs, systemPalette.GetType());
        }

        public static IAppColorPalette GetPreferred()
        {
            IPreferencesProvider prefs = Mvx.IoCProvider.Resolve<IPreferencesProvider>();
            string storedPreference = prefs.GetPreferenceString(_savedPalettePreferenceKey);

            // A stored name that is not in the map is ignored, and the OS palette is returned.
            if (!string.IsNullOrEmpty(storedPreference) && _preferenceMap.ContainsValue(storedPreference))
            {
                return Activator.CreateInstance(_preferenceMap.First(x => x.Value == storedPreference).Key) as IAppColorPalette;
            }

            return SystemPaletteProvider.GetPaletteRequestedByDeviceOS();
        }

        public static void NextPalette()
        {
            var palettes = new IAppColorPalette[]
            {
                new LightBluePalette(),
                new LightBluePalette()
            };

            IAppColorPalette currentPalette = Mvx.IoCProvider.Resolve<IAppColorPalette>();
            // Finds the current palette's type in the list and sets the entry after it, wrapping
            // at the end: with two entries, index 0 moves to 1 and index 1 moves to 0. If the
            // current type is not listed, nothing changes.
            for (var i = 0; i < palettes.Length; i++)
            {
                if (palettes[i].GetType() == currentPalette.GetType())
                {
                    var nextPalette = i + 1;
                    if (nextPalette == palettes.Length)
                        nextPalette = 0;

                    var palette = palettes[nextPalette];
                    Set(palette);
                    break;
                }
            }
        }
    }
}
