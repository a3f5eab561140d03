// Stand-in for Android.Content.Intent (Mono.Android): a request to start an activity or service. It
// keeps its action, target, flags, data and extras and hands them back; nothing is started by it.
using System;
using System.Collections.Generic;
using Android.OS;
using Android.Runtime;

namespace Android.Content
{
    [Register ("android/content/Intent", DoNotGenerateAcw = true)]
    public class Intent : Java.Lang.Object
    {
        public Intent ()
        {
        }

        public Intent (string action)
        {
            Action = action;
        }

        public Intent (Context packageContext, Type type)
        {
            ComponentType = type;
        }

        public Intent (Intent o)
        {
            if (o == null)
                return;
            Action = o.Action;
            ComponentType = o.ComponentType;
            Flags = o.Flags;
            if (o.Extras != null)
                Extras = new Bundle (o.Extras);
        }

        public string Action { get; set; }

        /// <summary>The activity or service class the intent names.</summary>
        public Type ComponentType { get; private set; }

        public ActivityFlags Flags { get; set; }

        public Bundle Extras { get; private set; }

        Bundle Ensure () => Extras ?? (Extras = new Bundle ());

        public virtual Intent SetAction (string action)
        {
            Action = action;
            return this;
        }

        public virtual Intent SetFlags (ActivityFlags flags)
        {
            Flags = flags;
            return this;
        }

        public virtual Intent AddFlags (ActivityFlags flags)
        {
            Flags |= flags;
            return this;
        }

        public virtual Intent PutExtras (Bundle extras)
        {
            Ensure ().PutAll (extras);
            return this;
        }

        public virtual Intent PutExtra (string name, string value) { Ensure ().PutString (name, value); return this; }
        public virtual Intent PutExtra (string name, int value) { Ensure ().PutInt (name, value); return this; }
        public virtual Intent PutExtra (string name, long value) { Ensure ().PutLong (name, value); return this; }
        public virtual Intent PutExtra (string name, bool value) { Ensure ().PutBoolean (name, value); return this; }
        public virtual Intent PutExtra (string name, double value) { Ensure ().PutDouble (name, value); return this; }
        public virtual Intent PutExtra (string name, Bundle value) { Ensure ().PutBundle (name, value); return this; }
        public virtual Intent PutExtra (string name, IParcelable value) { Ensure ().PutParcelable (name, value); return this; }
        public virtual Intent PutExtra (string name, string[] value) { Ensure ().PutStringArray (name, value); return this; }

        public virtual bool HasExtra (string name) => Extras?.ContainsKey (name) ?? false;

        public virtual string GetStringExtra (string name) => Extras?.GetString (name);
        public virtual int GetIntExtra (string name, int defaultValue) => Extras?.GetInt (name, defaultValue) ?? defaultValue;
        public virtual long GetLongExtra (string name, long defaultValue) => Extras?.GetLong (name, defaultValue) ?? defaultValue;
        public virtual bool GetBooleanExtra (string name, bool defaultValue) => Extras?.GetBoolean (name, defaultValue) ?? defaultValue;
        public virtual double GetDoubleExtra (string name, double defaultValue) => Extras?.GetDouble (name, defaultValue) ?? defaultValue;
        public virtual Bundle GetBundleExtra (string name) => Extras?.GetBundle (name);
        public virtual Java.Lang.Object GetParcelableExtra (string name) => Extras?.GetParcelable (name);
        public virtual string[] GetStringArrayExtra (string name) => Extras?.GetStringArray (name);
    }

    [Flags]
    public enum ActivityFlags
    {
        NoHistory = 0x40000000,
        SingleTop = 0x20000000,
        NewTask = 0x10000000,
        MultipleTask = 0x08000000,
        ClearTop = 0x04000000,
        ForwardResult = 0x02000000,
        PreviousIsTop = 0x01000000,
        ExcludeFromRecents = 0x00800000,
        BroughtToFront = 0x00400000,
        ResetTaskIfNeeded = 0x00200000,
        LaunchedFromHistory = 0x00100000,
        ClearWhenTaskReset = 0x00080000,
        NewDocument = 0x00080000,
        NoUserAction = 0x00040000,
        ReorderToFront = 0x00020000,
        NoAnimation = 0x00010000,
        ClearTask = 0x00008000,
        TaskOnHome = 0x00004000,
        GrantReadUriPermission = 0x00000001,
        GrantWriteUriPermission = 0x00000002,
    }
}
