// Stand-in for Android.Content.Intent (Mono.Android): a request to start an activity or service. It
// keeps its action, target, flags, data, type, package and extras and hands back what the code reads;
// nothing is started by it.
using System;
using Android.OS;
using Android.Runtime;

namespace Android.Content
{
    [Register ("android/content/Intent", DoNotGenerateAcw = true)]
    public class Intent : Java.Lang.Object, IParcelable
    {
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionSend = "android.intent.action.SEND";
        public const string ActionGetContent = "android.intent.action.GET_CONTENT";
        public const string CategoryDefault = "android.intent.category.DEFAULT";
        public const string CategoryBrowsable = "android.intent.category.BROWSABLE";
        public const string ExtraText = "android.intent.extra.TEXT";
        public const string ExtraSubject = "android.intent.extra.SUBJECT";
        internal const string ActionMain = "android.intent.action.MAIN";
        internal const string ActionChooser = "android.intent.action.CHOOSER";
        public const string ExtraIntent = "android.intent.extra.INTENT";
        public const string ExtraTitle = "android.intent.extra.TITLE";

        Bundle extras;

        public Intent (string action)
        {
            Action = action;
        }

        public Intent (string action, Android.Net.Uri uri)
        {
            Action = action;
            Data = uri;
        }

        /// <summary>
        /// The packageContext argument is ignored, and Action stays null; Android takes the
        /// component's package from the context.
        /// </summary>
        public Intent (Context packageContext, Type type)
        {
            ComponentType = type;
        }

        public string Action { get; set; }

        public Android.Net.Uri Data { get; set; }

        public string DataString => Data?.ToString ();

        /// <summary>The activity or service class the intent names.</summary>
        internal Type ComponentType { get; }

        internal string MimeType { get; private set; }

        internal string Package { get; private set; }

        internal ActivityFlags Flags { get; private set; }

        public virtual Intent SetPackage (string packageName)
        {
            Package = packageName;
            return this;
        }

        public virtual Intent SetData (Android.Net.Uri data)
        {
            Data = data;
            MimeType = null;
            return this;
        }

        public virtual Intent SetType (string type)
        {
            MimeType = type;
            Data = null;
            return this;
        }

        public virtual Intent AddFlags (ActivityFlags flags)
        {
            Flags |= flags;
            return this;
        }

        Bundle Extras => extras ?? (extras = new Bundle ());

        public virtual Intent PutExtra (string name, string value)
        {
            Extras.PutString (name, value);
            return this;
        }

        public virtual Intent PutExtra (string name, IParcelable value)
        {
            Extras.PutParcelable (name, value);
            return this;
        }

        internal Intent PutExtra (string name, int value)
        {
            Extras.Put (name, value);
            return this;
        }

        public virtual string GetStringExtra (string name) => extras?.Get<string> (name, null);

        public virtual int GetIntExtra (string name, int defaultValue) => extras?.GetInt (name, defaultValue) ?? defaultValue;

        public virtual Java.Lang.Object GetParcelableExtra (string name) => extras?.GetParcelable (name);

        /// <summary>An intent that asks the user to choose an app for the target, as Android builds it.</summary>
        public static Intent CreateChooser (Intent target, string title)
        {
            var chooser = new Intent (ActionChooser);
            chooser.PutExtra (ExtraIntent, target);
            if (title != null)
                chooser.PutExtra (ExtraTitle, title);
            return chooser;
        }
    }

    [Flags]
    public enum ActivityFlags
    {
        ClearTop = 0x04000000,
    }
}
