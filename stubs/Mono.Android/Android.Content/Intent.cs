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
        public Intent (string action)
        {
            Action = action;
        }

        public Intent (Context packageContext, Type type)
        {
            ComponentType = type;
        }

        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionSend = "android.intent.action.SEND";
        public const string ActionGetContent = "android.intent.action.GET_CONTENT";
        public const string ActionMain = "android.intent.action.MAIN";
        public const string ActionChooser = "android.intent.action.CHOOSER";
        public const string CategoryDefault = "android.intent.category.DEFAULT";
        public const string CategoryBrowsable = "android.intent.category.BROWSABLE";
        public const string ExtraText = "android.intent.extra.TEXT";
        public const string ExtraSubject = "android.intent.extra.SUBJECT";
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

        public virtual Intent AddFlags (ActivityFlags flags)
        {
            Flags |= flags;
            return this;
        }

        public virtual Intent PutExtra (string name, string value) { Ensure ().PutString (name, value); return this; }
        public virtual Intent PutExtra (string name, IParcelable value) { Ensure ().PutParcelable (name, value); return this; }
        public virtual int GetIntExtra (string name, int defaultValue) => Extras?.GetInt (name, defaultValue) ?? defaultValue;
        public virtual Java.Lang.Object GetParcelableExtra (string name) => Extras?.GetParcelable (name);
    }

    [Flags]
    public enum ActivityFlags
    {
        ClearTop = 0x04000000,
    }
}
