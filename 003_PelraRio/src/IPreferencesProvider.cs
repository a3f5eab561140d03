/*
 * Key-value preference storage with a save and a get method for each of string, int and bool, plus
 * removal by key.
 */
namespace PelraRio
{
    public interface IPreferencesProvider
    {
        void SavePreferenceString(string key, string value);

        void SavePreferenceInt(string key, int value);

        void SavePreferenceBool(string key, bool value);

        string GetPreferenceString(string key);

        bool GetPreferenceBool(string key);

        int GetPreferenceInt(string key);

        void RemovePreference(string key);
    }
}
