// Stand-in for Android.Database.DataSetObserver (Mono.Android): told when an adapter's data changes.
using Android.Runtime;

namespace Android.Database
{
    [Register ("android/database/DataSetObserver", DoNotGenerateAcw = true)]
    public abstract class DataSetObserver : Java.Lang.Object
    {
        internal virtual void OnChanged ()
        {
        }
    }
}
