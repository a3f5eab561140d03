// Stand-in for Android.Content's shared preferences (Mono.Android): ISharedPreferences, its editor and
// FileCreationMode. The preferences of one name are kept for the life of the process (in memory): an
// editor's changes are applied on Commit or Apply and are then handed back by the getters; a key never
// saved gives the caller's default.
using System;
using System.Collections.Generic;
using Android.Runtime;

namespace Android.Content
{
    [Register ("android/content/SharedPreferences", "", "Android.Content.ISharedPreferencesInvoker")]
    public interface ISharedPreferences : IJavaObject
    {
        IDictionary<string, object> All { get; }

        bool Contains (string key);

        ISharedPreferencesEditor Edit ();

        bool GetBoolean (string key, bool defValue);

        float GetFloat (string key, float defValue);

        int GetInt (string key, int defValue);

        long GetLong (string key, long defValue);

        string GetString (string key, string defValue);

        ICollection<string> GetStringSet (string key, ICollection<string> defValues);
    }

    [Register ("android/content/SharedPreferences$Editor", "", "Android.Content.ISharedPreferencesEditorInvoker")]
    public interface ISharedPreferencesEditor : IJavaObject
    {
        void Apply ();

        ISharedPreferencesEditor Clear ();

        bool Commit ();

        ISharedPreferencesEditor PutBoolean (string key, bool value);

        ISharedPreferencesEditor PutFloat (string key, float value);

        ISharedPreferencesEditor PutInt (string key, int value);

        ISharedPreferencesEditor PutLong (string key, long value);

        ISharedPreferencesEditor PutString (string key, string value);

        ISharedPreferencesEditor PutStringSet (string key, ICollection<string> values);

        ISharedPreferencesEditor Remove (string key);
    }

    public enum FileCreationMode
    {
        Private = 0,
    }

    sealed class MemorySharedPreferences : Java.Lang.Object, ISharedPreferences
    {
        /// <summary>
        /// Preferences live only in this static map and are lost when the process ends; Android
        /// saves them to a file that outlasts the process.
        /// </summary>
        static readonly Dictionary<string, MemorySharedPreferences> byName = new Dictionary<string, MemorySharedPreferences> ();
        readonly Dictionary<string, object> values = new Dictionary<string, object> ();

        public static MemorySharedPreferences Get (string name)
        {
            lock (byName) {
                if (!byName.TryGetValue (name ?? string.Empty, out var prefs))
                    byName[name ?? string.Empty] = prefs = new MemorySharedPreferences ();
                return prefs;
            }
        }

        public IDictionary<string, object> All {
            get {
                lock (values)
                    return new Dictionary<string, object> (values);
            }
        }

        public bool Contains (string key)
        {
            lock (values)
                return values.ContainsKey (key);
        }

        T Read<T> (string key, T defValue)
        {
            lock (values) {
                if (!values.TryGetValue (key, out var value))
                    return defValue;
                if (value is T t)
                    return t;
            }
            // A stored value of another type throws InvalidCastException here, where Android
            // throws ClassCastException. For example, an int saved with PutInt and read with
            // GetLong fails in both.
            throw new InvalidCastException ("The value of '" + key + "' is not a " + typeof (T).Name);
        }

        public bool GetBoolean (string key, bool defValue) => Read (key, defValue);

        public float GetFloat (string key, float defValue) => Read (key, defValue);

        public int GetInt (string key, int defValue) => Read (key, defValue);

        public long GetLong (string key, long defValue) => Read (key, defValue);

        public string GetString (string key, string defValue) => Read (key, defValue);

        public ICollection<string> GetStringSet (string key, ICollection<string> defValues) => Read (key, defValues);

        public ISharedPreferencesEditor Edit () => new Editor (this);

        sealed class Editor : Java.Lang.Object, ISharedPreferencesEditor
        {
            readonly MemorySharedPreferences owner;
            readonly List<Action<Dictionary<string, object>>> changes = new List<Action<Dictionary<string, object>>> ();
            bool clear;

            public Editor (MemorySharedPreferences owner)
            {
                this.owner = owner;
            }

            ISharedPreferencesEditor Put (string key, object value)
            {
                changes.Add (v => {
                    if (value == null)
                        v.Remove (key);
                    else
                        v[key] = value;
                });
                return this;
            }

            public ISharedPreferencesEditor PutBoolean (string key, bool value) => Put (key, value);

            public ISharedPreferencesEditor PutFloat (string key, float value) => Put (key, value);

            public ISharedPreferencesEditor PutInt (string key, int value) => Put (key, value);

            public ISharedPreferencesEditor PutLong (string key, long value) => Put (key, value);

            public ISharedPreferencesEditor PutString (string key, string value) => Put (key, value);

            public ISharedPreferencesEditor PutStringSet (string key, ICollection<string> values) => Put (key, values == null ? null : new HashSet<string> (values));

            public ISharedPreferencesEditor Remove (string key)
            {
                changes.Add (v => v.Remove (key));
                return this;
            }

            public ISharedPreferencesEditor Clear ()
            {
                clear = true;
                return this;
            }

            public bool Commit ()
            {
                lock (owner.values) {
                    if (clear)
                        owner.values.Clear ();
                    foreach (var change in changes)
                        change (owner.values);
                }
                clear = false;
                changes.Clear ();
                // Commit always reports success, because nothing is written to storage that could
                // fail; on Android it returns false when the write fails.
                return true;
            }

            /// <summary>
            /// Apply commits at once on the calling thread; Android updates memory at once and
            /// writes to storage later in the background.
            /// </summary>
            public void Apply () => Commit ();
        }
    }
}
