// Stand-in for Android.OS.Bundle (Mono.Android): a key/value store of saved state and extras. It keeps
// what is put in it and hands it back; a missing key gives the type's default, as Android does.
using System.Collections.Generic;
using Android.Runtime;

namespace Android.OS
{
    [Register ("android/os/Bundle", DoNotGenerateAcw = true)]
    public sealed class Bundle : Java.Lang.Object
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object> ();

        public Bundle ()
        {
        }

        public Bundle (Bundle b)
        {
            if (b != null)
                foreach (var pair in b.values)
                    values[pair.Key] = pair.Value;
        }

        public ICollection<string> KeySet () => values.Keys;

        public bool ContainsKey (string key) => key != null && values.ContainsKey (key);

        public bool IsEmpty => values.Count == 0;

        public int Size () => values.Count;

        public void Remove (string key) => values.Remove (key);

        public void Clear () => values.Clear ();

        public void PutAll (Bundle bundle)
        {
            foreach (var pair in bundle.values)
                values[pair.Key] = pair.Value;
        }

        internal void Put (string key, object value) => values[key] = value;

        internal T Get<T> (string key, T defaultValue)
        {
            return key != null && values.TryGetValue (key, out var value) && value is T t ? t : defaultValue;
        }

        public Java.Lang.Object Get (string key) => Get<Java.Lang.Object> (key, null);

        public void PutString (string key, string value) => Put (key, value);
        public string GetString (string key) => Get<string> (key, null);
        public string GetString (string key, string defaultValue) => Get (key, defaultValue);

        public void PutInt (string key, int value) => Put (key, value);
        public int GetInt (string key) => Get (key, 0);
        public int GetInt (string key, int defaultValue) => Get (key, defaultValue);

        public void PutLong (string key, long value) => Put (key, value);
        public long GetLong (string key) => Get (key, 0L);
        public long GetLong (string key, long defaultValue) => Get (key, defaultValue);

        public void PutDouble (string key, double value) => Put (key, value);
        public double GetDouble (string key) => Get (key, 0d);
        public double GetDouble (string key, double defaultValue) => Get (key, defaultValue);

        public void PutFloat (string key, float value) => Put (key, value);
        public float GetFloat (string key) => Get (key, 0f);
        public float GetFloat (string key, float defaultValue) => Get (key, defaultValue);

        public void PutBoolean (string key, bool value) => Put (key, value);
        public bool GetBoolean (string key) => Get (key, false);
        public bool GetBoolean (string key, bool defaultValue) => Get (key, defaultValue);

        public void PutBundle (string key, Bundle value) => Put (key, value);
        public Bundle GetBundle (string key) => Get<Bundle> (key, null);

        public void PutStringArray (string key, string[] value) => Put (key, value);
        public string[] GetStringArray (string key) => Get<string[]> (key, null);

        public void PutIntArray (string key, int[] value) => Put (key, value);
        public int[] GetIntArray (string key) => Get<int[]> (key, null);

        public void PutStringArrayList (string key, IList<string> value) => Put (key, value);
        public IList<string> GetStringArrayList (string key) => Get<IList<string>> (key, null);

        public void PutParcelable (string key, IParcelable value) => Put (key, value);
        public Java.Lang.Object GetParcelable (string key) => Get<IParcelable> (key, null) as Java.Lang.Object;

        public void PutSerializable (string key, Java.IO.ISerializable value) => Put (key, value);
        public Java.IO.ISerializable GetSerializable (string key) => Get<Java.IO.ISerializable> (key, null);
    }

    [Register ("android/os/Parcelable", "", "Android.OS.IParcelableInvoker")]
    public interface IParcelable : IJavaObject
    {
    }
}
