// Stand-in for Android.Database.MatrixCursor (Mono.Android): a cursor over rows held in memory, as a
// content provider with no database answers a query.
using System;
using System.Collections.Generic;
using Android.Runtime;

namespace Android.Database
{
    [Register ("android/database/MatrixCursor", DoNotGenerateAcw = true)]
    public class MatrixCursor : Java.Lang.Object, ICursor
    {
        readonly string[] columns;
        readonly List<object[]> rows = new List<object[]> ();
        int position = -1;

        public MatrixCursor (string[] columnNames)
        {
            columns = columnNames;
        }

        public void AddRow (object[] columnValues) => rows.Add (columnValues);

        public int Count => rows.Count;

        public bool MoveToFirst () => (position = 0) < rows.Count;

        public bool MoveToNext () => (position = Math.Min (position + 1, rows.Count)) < rows.Count;

        public int GetColumnIndex (string columnName) => Array.IndexOf (columns, columnName);

        public int GetColumnIndexOrThrow (string columnName)
            => GetColumnIndex (columnName) is var i && i >= 0 ? i : throw new Java.Lang.IllegalArgumentException ($"column '{columnName}' does not exist");

        /// <summary>
        /// Reading before MoveToFirst or after the last row throws ArgumentOutOfRangeException from
        /// the list, where Android throws CursorIndexOutOfBoundsException.
        /// </summary>
        public string GetString (int columnIndex) => rows[position][columnIndex]?.ToString ();

        public long GetLong (int columnIndex) => Convert.ToInt64 (rows[position][columnIndex] ?? 0L);

        public int GetInt (int columnIndex) => (int) GetLong (columnIndex);

        public void Close ()
        {
        }
    }
}
