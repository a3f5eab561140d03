// Stand-in for Android.Content.Context and ContextWrapper (Mono.Android): the Android context the app
// hands to views, services and libraries. Android is not on these machines: nothing is started by a
// context (the host is told what it starts); of the system services only the plain ones exist (layout
// inflater, input method manager, notification manager, clipboard, power manager, and the Bluetooth
// manager); the app's external files live in a folder of this machine's local application data;
// registered receivers and shared preferences are kept.
using System;
using System.Collections.Generic;
using Android.Runtime;

namespace Android.Content
{
    [Register ("android/content/Context", DoNotGenerateAcw = true)]
    public abstract class Context : Java.Lang.Object
    {
        protected Context ()
        {
        }

        protected Context (IntPtr javaReference, JniHandleOwnership transfer)
            : base (javaReference, transfer)
        {
        }

        public virtual Context ApplicationContext => this;

        public virtual string PackageName => ApplicationContext == this ? null : ApplicationContext?.PackageName;

        public virtual Android.Content.Res.Resources Resources => Android.Content.Res.Resources.System;

        public virtual Android.Content.Res.AssetManager Assets { get; } = new Android.Content.Res.AssetManager ();

        /// <summary>Raised when the code starts an activity (for the host, which shows what opens, e.g. a browser's address).</summary>
        public static event EventHandler<Intent> ActivityStarted;

        /// <summary>Android is not here to start anything: the host is told (ActivityStarted).</summary>
        public virtual void StartActivity (Intent intent) => ActivityStarted?.Invoke (this, intent);

        /// <summary>Android is not here to start anything: the request is dropped.</summary>
        public virtual ComponentName StartService (Intent service) => null;

        /// <summary>Android is not here to start anything: the request is dropped.</summary>
        public virtual ComponentName StartForegroundService (Intent service) => null;

        public virtual bool StopService (Intent name) => false;

        public const string InputMethodService = "input_method";
        public const string LayoutInflaterService = "layout_inflater";
        public const string BluetoothService = "bluetooth";
        public const string NotificationService = "notification";
        public const string TelephonyService = "phone";
        public const string ClipboardService = "clipboard";
        public const string PowerService = "power";

        static readonly Android.Views.InputMethods.InputMethodManager inputMethodManager = new Android.Views.InputMethods.InputMethodManager ();

        /// <summary>The plain services only (see the file comment); any other name gives null, as for a service the device lacks.</summary>
        public virtual Java.Lang.Object GetSystemService (string name)
        {
            switch (name) {
            case InputMethodService: return inputMethodManager;
            case LayoutInflaterService: return Android.Views.LayoutInflater.From (this);
            case BluetoothService: return Android.Bluetooth.BluetoothManager.Instance;
            case NotificationService: return Android.App.NotificationManager.FromContext (this);
            case ClipboardService: return ClipboardManager.Instance;
            case PowerService: return Android.OS.PowerManager.Instance;
            default: return null;
            }
        }

        public virtual Android.Content.PM.PackageManager PackageManager => Android.Content.PM.PackageManager.Instance;

        public virtual ContentResolver ContentResolver => ContentResolver.Instance;

        public virtual ISharedPreferences GetSharedPreferences (string name, FileCreationMode mode) => MemorySharedPreferences.Get (name);

        public virtual Android.Content.PM.ApplicationInfo ApplicationInfo => ApplicationContext == this ? null : ApplicationContext?.ApplicationInfo;

        public Android.Graphics.Drawables.Drawable GetDrawable (int id) => Resources.GetDrawable (id, null);

        public Android.Content.Res.TypedArray ObtainStyledAttributes (Android.Util.IAttributeSet set, int[] attrs) => new Android.Content.Res.TypedArray ();

        public Android.Content.Res.TypedArray ObtainStyledAttributes (Android.Util.IAttributeSet set, int[] attrs, int defStyleAttr, int defStyleRes) => new Android.Content.Res.TypedArray ();

        static string FilesRoot (string packageName) => System.IO.Path.Combine (
            System.Environment.GetFolderPath (System.Environment.SpecialFolder.LocalApplicationData, System.Environment.SpecialFolderOption.Create),
            packageName ?? "app", "files");

        /// <summary>A folder of this machine's local application data, made when asked for, as Android makes it.</summary>
        public virtual Java.IO.File GetExternalFilesDir (string type)
        {
            var dir = new Java.IO.File (type == null ? FilesRoot (PackageName) : System.IO.Path.Combine (FilesRoot (PackageName), type));
            dir.Mkdirs ();
            return dir;
        }

        public virtual Java.IO.File[] GetExternalMediaDirs () => new[] { GetExternalFilesDir (null) };

        public virtual Java.IO.File FilesDir => GetExternalFilesDir (null);

        static readonly List<(Context context, BroadcastReceiver receiver, IntentFilter filter)> receivers = new List<(Context, BroadcastReceiver, IntentFilter)> ();

        /// <summary>Keeps the receiver with its filter, as the system keeps them; no sticky broadcast is there to return.</summary>
        public virtual Intent RegisterReceiver (BroadcastReceiver receiver, IntentFilter filter)
        {
            lock (receivers)
                receivers.Add ((this, receiver, filter ?? new IntentFilter ()));
            return null;
        }

        public virtual void UnregisterReceiver (BroadcastReceiver receiver)
        {
            lock (receivers)
                if (receivers.RemoveAll (r => r.receiver == receiver) == 0)
                    throw new Java.Lang.IllegalArgumentException ("Receiver not registered: " + receiver);
        }

        /// <summary>The system's broadcast (the Bluetooth stack's): each receiver registered for its action gets it, with the context it was registered with.</summary>
        internal static void Broadcast (Intent intent)
        {
            List<(Context context, BroadcastReceiver receiver, IntentFilter filter)> registered;
            lock (receivers)
                registered = receivers.FindAll (r => r.filter.HasAction (intent.Action));
            foreach (var (context, receiver, _) in registered)
                receiver.OnReceive (context, intent);
        }
    }

    [Register ("android/content/ContextWrapper", DoNotGenerateAcw = true)]
    public class ContextWrapper : Context
    {
        public ContextWrapper (Context @base)
        {
            BaseContext = @base;
        }

        protected ContextWrapper (IntPtr javaReference, JniHandleOwnership transfer)
            : base (javaReference, transfer)
        {
        }

        internal virtual Context BaseContext { get; private set; }

        public override Context ApplicationContext => BaseContext?.ApplicationContext ?? this;

        public override Java.Lang.Object GetSystemService (string name) => BaseContext?.GetSystemService (name) ?? base.GetSystemService (name);
    }
}
