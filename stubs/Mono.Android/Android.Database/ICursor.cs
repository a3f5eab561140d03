// Stand-in for Android.Database.ICursor (Mono.Android): rows answered by a content provider.
using System;
using Android.Runtime;

namespace Android.Database
{
    /// <summary>
    /// Declares only a handful of the members Android's Cursor interface has.
    /// </summary>
    [Register ("android/database/Cursor", "", "Android.Database.ICursorInvoker")]
    public interface ICursor : IJavaObject, IDisposable
    {
        int Count { get; }

        bool MoveToFirst ();

        bool MoveToNext ();

        int GetColumnIndex (string columnName);

        int GetColumnIndexOrThrow (string columnName);

        string GetString (int columnIndex);

        long GetLong (int columnIndex);

        int GetInt (int columnIndex);

        void Close ();
    }
}
