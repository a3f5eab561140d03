// Stand-in for Android.Content's BroadcastReceiver and IntentFilter (Mono.Android): a receiver of
// broadcast intents and the actions it listens for. The filter keeps its actions; a context keeps the
// receivers registered with it, which get the system's broadcasts (see Context).
using System;
using System.Collections.Generic;
using Android.Runtime;

namespace Android.Content
{
    [Register ("android/content/BroadcastReceiver", DoNotGenerateAcw = true)]
    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        protected BroadcastReceiver ()
        {
        }

        public abstract void OnReceive (Context context, Intent intent);
    }

    [Register ("android/content/IntentFilter", DoNotGenerateAcw = true)]
    public class IntentFilter : Java.Lang.Object
    {
        readonly List<string> actions = new List<string> ();

        public IntentFilter ()
        {
        }

        public IntentFilter (string action)
        {
            AddAction (action);
        }

        internal void AddAction (string action) => actions.Add (action);

        internal bool HasAction (string action) => actions.Contains (action);
    }
}
