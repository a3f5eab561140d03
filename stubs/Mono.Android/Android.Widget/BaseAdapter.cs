// Stand-in for Android.Widget's list adapters (Mono.Android): IListAdapter, BaseAdapter and BaseAdapter<T>,
// which feed a ListView. The adapter tells its registered observers of the changes the code announces.
using System;
using System.Collections.Generic;
using Android.Database;
using Android.Runtime;
using Android.Views;

namespace Android.Widget
{
    [Register ("android/widget/ListAdapter", "", "Android.Widget.IListAdapterInvoker")]
    public interface IListAdapter : IJavaObject
    {
        int Count { get; }

        Java.Lang.Object GetItem (int position);

        long GetItemId (int position);

        View GetView (int position, View convertView, ViewGroup parent);

        void RegisterDataSetObserver (DataSetObserver observer);

        void UnregisterDataSetObserver (DataSetObserver observer);
    }

    [Register ("android/widget/BaseAdapter", DoNotGenerateAcw = true)]
    public abstract class BaseAdapter : Java.Lang.Object, IListAdapter
    {
        readonly List<DataSetObserver> observers = new List<DataSetObserver> ();

        protected BaseAdapter ()
        {
        }

        public abstract int Count { get; }

        public abstract Java.Lang.Object GetItem (int position);

        public abstract long GetItemId (int position);

        public abstract View GetView (int position, View convertView, ViewGroup parent);

        public virtual void RegisterDataSetObserver (DataSetObserver observer) => observers.Add (observer);

        public virtual void UnregisterDataSetObserver (DataSetObserver observer) => observers.Remove (observer);

        public virtual void NotifyDataSetChanged ()
        {
            foreach (var o in observers.ToArray ())
                o.OnChanged ();
        }
    }

    public abstract class BaseAdapter<T> : BaseAdapter
    {
        protected BaseAdapter ()
        {
        }

        public abstract T this[int position] { get; }

        /// <summary>The item is a C# value, not a Java object: the Java view of it is null, as the binding's is.</summary>
        public override Java.Lang.Object GetItem (int position) => null;
    }
}
