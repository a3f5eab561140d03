// Stand-in for Android.Widget's AdapterView and ListView (Mono.Android): lists fed by an adapter. The
// list keeps its adapter and item-click listener; nothing is laid out, so no row views are made until the host asks
// the adapter for a row (as Android does when it shows one).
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
        protected AdapterView (Context context, IAttributeSet attrs)
            : base (context, attrs)
        {
        }

        protected AdapterView (IntPtr javaReference, JniHandleOwnership transfer)
            : base (javaReference, transfer)
        {
        }

        public IOnItemClickListener OnItemClickListener { get; set; }

        [Register ("android/widget/AdapterView$OnItemClickListener", "", "Android.Widget.AdapterView/IOnItemClickListenerInvoker")]
        public interface IOnItemClickListener : IJavaObject
        {
            void OnItemClick (AdapterView parent, View view, int position, long id);
        }
    }

    [Register ("android/widget/ListView", DoNotGenerateAcw = true)]
    public class ListView : AdapterView
    {
        public ListView (Context context, IAttributeSet attrs)
            : base (context, attrs)
        {
        }

        protected ListView (IntPtr javaReference, JniHandleOwnership transfer)
            : base (javaReference, transfer)
        {
        }

        public virtual IListAdapter Adapter { get; set; }
    }
}
