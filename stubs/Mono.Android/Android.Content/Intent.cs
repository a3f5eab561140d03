// Stand-in for Android.Content.Intent (Mono.Android): a request to start an activity or service. It
// keeps its action, target, flags, data and extras and hands them back; nothing is started by it.
using System;
using System.Collections.Generic;
using Android.OS;
using Android.Runtime;

namespace Android.Content
{
    [Register ("android/content/Intent", DoNotGenerateAcw = true)]
    public class Intent : Java.Lang.Object, IParcelable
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
            Data = o.Data;
            Type = o.Type;
            Package = o.Package;
            if (o.Extras != null)
                Extras = new Bundle (o.Extras);
        }

        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionSend = "android.intent.action.SEND";
        public const string ActionGetContent = "android.intent.action.GET_CONTENT";
        public const string ActionPick = "android.intent.action.PICK";
        public const string ActionMain = "android.intent.action.MAIN";
        public const string ActionChooser = "android.intent.action.CHOOSER";
        public const string CategoryDefault = "android.intent.category.DEFAULT";
        public const string CategoryBrowsable = "android.intent.category.BROWSABLE";
        public const string CategoryLauncher = "android.intent.category.LAUNCHER";
        public const string ExtraText = "android.intent.extra.TEXT";
        public const string ExtraSubject = "android.intent.extra.SUBJECT";
        public const string ExtraStream = "android.intent.extra.STREAM";
        public const string ExtraIntent = "android.intent.extra.INTENT";
        public const string ExtraTitle = "android.intent.extra.TITLE";

        public Intent (string action, Android.Net.Uri uri)
        {
            Action = action;
            Data = uri;
        }

        public string Action { get; set; }

        public Android.Net.Uri Data { get; set; }

        public string DataString => Data?.ToString ();

        public string Type { get; set; }

        public string Package { get; private set; }

        public virtual Intent SetPackage (string packageName)
        {
            Package = packageName;
            return this;
        }

        public virtual Intent SetData (Android.Net.Uri data)
        {
            Data = data;
            Type = null;
            return this;
        }

        public virtual Intent SetType (string type)
        {
            Type = type;
            Data = null;
            return this;
        }

        public virtual Intent SetDataAndType (Android.Net.Uri data, string type)
        {
            Data = data;
            Type = type;
            return this;
        }

        /// <summary>An intent that asks the user to choose an app for the target, as Android builds it.</summary>
        public static Intent CreateChooser (Intent target, string title)
        {
            var chooser = new Intent (ActionChooser);
            chooser.PutExtra (ExtraIntent, target);
            if (title != null)
                chooser.PutExtra (ExtraTitle, title);
            return chooser;
        }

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
