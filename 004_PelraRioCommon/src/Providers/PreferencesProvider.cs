/*
 * Resolves IPreferencesProvider from the MvvmCross IoC container on every access.
 */
using MvvmCross;

namespace PelraRio.Common.Providers
{
    public abstract class PreferencesProvider
    {
        public static IPreferencesProvider Instance => Mvx.IoCProvider.Resolve<IPreferencesProvider>();
    }
}
