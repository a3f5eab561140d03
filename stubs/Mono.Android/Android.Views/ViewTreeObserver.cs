// Stand-in for Android.Views.ViewTreeObserver (Mono.Android): tells listeners when a view tree is laid
// out (a shown window's layout, see View).
using System.Collections.Generic;
using Android.Runtime;

namespace Android.Views
{
    [Register ("android/view/ViewTreeObserver", DoNotGenerateAcw = true)]
    public sealed class ViewTreeObserver : Java.Lang.Object
    {
        readonly List<IOnGlobalLayoutListener> globalLayoutListeners = new List<IOnGlobalLayoutListener> ();

        internal ViewTreeObserver ()
        {
        }

        /// <summary>
        /// This stub never becomes dead, so adding or removing never throws IllegalStateException
        /// as Android can.
        /// </summary>
        public void AddOnGlobalLayoutListener (IOnGlobalLayoutListener listener) => globalLayoutListeners.Add (listener);

        public void RemoveOnGlobalLayoutListener (IOnGlobalLayoutListener victim) => globalLayoutListeners.Remove (victim);

        internal void DispatchOnGlobalLayout ()
        {
            foreach (var listener in globalLayoutListeners.ToArray ())
                listener.OnGlobalLayout ();
        }

        [Register ("android/view/ViewTreeObserver$OnGlobalLayoutListener", "", "Android.Views.ViewTreeObserver/IOnGlobalLayoutListenerInvoker")]
        public interface IOnGlobalLayoutListener : IJavaObject
        {
            void OnGlobalLayout ();
        }
    }
}
