/*
 * Stores typed values under string keys in one private SharedPreferences file named by
 * PreferencesName.
 */
using Android.App;
using Android.Content;
using PelraRio;

namespace LorveNex.Droid.Plugins
{
    /// <summary>
    /// Preferences kept in the app's shared preferences file.
    /// </summary>
    public class PreferencesProviderDroid : IPreferencesProvider
    {
        const string PreferencesName = "app_preferences";

        /// <summary>
        /// Looked up by name on every access, always the same private file.
        /// </summary>
        static ISharedPreferences Preferences => Application.Context.GetSharedPreferences(PreferencesName, FileCreationMode.Private);

        /// <summary>
        /// Apply updates the in-memory values at once and writes them to disk in the background.
        /// </summary>
        public void SavePreferenceString(string key, string value) => Preferences.Edit().PutString(key, value).Apply();

        public void SavePreferenceInt(string key, int value) => Preferences.Edit().PutInt(key, value).Apply();

        public void SavePreferenceBool(string key, bool value) => Preferences.Edit().PutBoolean(key, value).Apply();

        /// <summary>
        /// Null for a key never saved.
        /// </summary>
        public string GetPreferenceString(string key) => Preferences.GetString(key, null);

        /// <summary>
        /// An unsaved key reads as false or 0, the same as a saved false or 0.
        /// </summary>
        public bool GetPreferenceBool(string key) => Preferences.GetBoolean(key, false);

        public int GetPreferenceInt(string key) => Preferences.GetInt(key, 0);

        public void RemovePreference(string key) => Preferences.Edit().Remove(key).Apply();
    }
}
