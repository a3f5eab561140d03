// Stand-in for Xamarin.Essentials (main thread): there is no UI thread here, so every thread counts as
// the main one and actions run inline on the caller's thread.
using System;

namespace Xamarin.Essentials
{
    public static class MainThread
    {
        public static void BeginInvokeOnMainThread(Action action) => action();
    }
}
