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

        internal void Put (string key, object value) => values[key] = value;

        internal T Get<T> (string key, T defaultValue)
        {
            return key != null && values.TryGetValue (key, out var value) && value is T t ? t : defaultValue;
        }

        public void PutString (string key, string value) => Put (key, value);
        internal int GetInt (string key, int defaultValue) => Get (key, defaultValue);

        public void PutBundle (string key, Bundle value) => Put (key, value);
        public Bundle GetBundle (string key) => Get<Bundle> (key, null);

        internal void PutParcelable (string key, IParcelable value) => Put (key, value);
        internal Java.Lang.Object GetParcelable (string key) => Get<IParcelable> (key, null) as Java.Lang.Object;
    }

    [Register ("android/os/Parcelable", "", "Android.OS.IParcelableInvoker")]
    public interface IParcelable : IJavaObject
    {
    }
}
