// Stand-in for Android.Widget's AdapterView and ListView (Mono.Android): lists fed by an adapter. The
// list keeps its adapter and click listeners; nothing is laid out, so no row views are made.
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    [Register ("android/widget/AdapterView", DoNotGenerateAcw = true)]
    public abstract class AdapterView : ViewGroup
    {
        protected AdapterView (Context context)
            : base (context)
        {
        }

        protected AdapterView (Context context, IAttributeSet attrs)
            : base (context, attrs)
        {
        }

        protected AdapterView (Context context, IAttributeSet attrs, int defStyleAttr)
            : base (context, attrs, defStyleAttr)
        {
        }

        protected AdapterView (Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes)
            : base (context, attrs, defStyleAttr, defStyleRes)
        {
        }

        protected AdapterView (IntPtr javaReference, JniHandleOwnership transfer)
            : base (javaReference, transfer)
        {
        }

        public event EventHandler<ItemClickEventArgs> ItemClick;

        public IOnItemClickListener OnItemClickListener { get; set; }

        /// <summary>Raises the item-click of the item at the position, as a tap on it would.</summary>
        public virtual bool PerformItemClick (View view, int position, long id)
        {
            var handled = false;
            if (OnItemClickListener != null) {
                OnItemClickListener.OnItemClick (this, view, position, id);
                handled = true;
            }
            if (ItemClick != null) {
                ItemClick (this, new ItemClickEventArgs (this, view, position, id));
                handled = true;
            }
            return handled;
        }

        public class ItemClickEventArgs : EventArgs
        {
            public ItemClickEventArgs (AdapterView parent, View view, int position, long id)
            {
                Parent = parent;
                View = view;
                Position = position;
                Id = id;
            }

            public AdapterView Parent { get; }

            public View View { get; }

            public int Position { get; }

            public long Id { get; }
        }

        [Register ("android/widget/AdapterView$OnItemClickListener", "", "Android.Widget.AdapterView/IOnItemClickListenerInvoker")]
        public interface IOnItemClickListener : IJavaObject
        {
            void OnItemClick (AdapterView parent, View view, int position, long id);
        }
    }

    [Register ("android/widget/ListView", DoNotGenerateAcw = true)]
    public class ListView : AdapterView
    {
        public ListView (Context context)
            : base (context)
        {
        }

        public ListView (Context context, IAttributeSet attrs)
            : base (context, attrs)
        {
        }

        public ListView (Context context, IAttributeSet attrs, int defStyleAttr)
            : base (context, attrs, defStyleAttr)
        {
        }

        public ListView (Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes)
            : base (context, attrs, defStyleAttr, defStyleRes)
        {
        }

        protected ListView (IntPtr javaReference, JniHandleOwnership transfer)
            : base (javaReference, transfer)
        {
        }

        public virtual IListAdapter Adapter { get; set; }
    }
}
