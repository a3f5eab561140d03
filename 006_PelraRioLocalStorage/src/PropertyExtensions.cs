/*
 * Adds a GetValue extension, taking a key, to UserGearPropertyValue array results.
 */
using PelraRio;
using PelraRio.LocalStorage.Models.UserGear;

public static class PropertyExtensions
{
    public static string GetValue(this ServiceResult<UserGearPropertyValue[]> result, string key)
    {
        return null;
    }
}
