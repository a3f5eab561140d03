// Stand-in for Firebase (app and cloud messaging): the app made at start and the messaging service base a head
// derives from. Plain: no Firebase server reaches these machines, so no message arrives by itself.
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;

namespace Firebase
{
    public sealed class FirebaseApp : Java.Lang.Object
    {
        private FirebaseApp(Context context) => ApplicationContext = context;

        public Context ApplicationContext { get; }

        public static FirebaseApp Instance { get; private set; }

        public static FirebaseApp InitializeApp(Context context) => Instance ?? (Instance = new FirebaseApp(context));
    }
}

namespace Firebase.Messaging
{
    public class RemoteMessage : Java.Lang.Object
    {
        public RemoteMessage(IDictionary<string, string> data) => Data = data;

        public IDictionary<string, string> Data { get; }
    }

    public sealed class FirebaseMessaging : Java.Lang.Object
    {
        private FirebaseMessaging()
        {
        }

        public static FirebaseMessaging Instance { get; } = new FirebaseMessaging();

        /// <summary>No Firebase server is reachable: the token task fails.</summary>
        public Android.Gms.Tasks.Task GetToken()
        {
            var task = new Android.Gms.Tasks.Task();
            task.SetException(new Java.Lang.Exception("Firebase messaging is not reachable from this machine: no token."));
            return task;
        }
    }

    public class FirebaseMessagingService : Service
    {
        public override IBinder OnBind(Intent intent) => null;

        public virtual void OnMessageReceived(RemoteMessage message)
        {
        }

        public virtual void OnNewToken(string token)
        {
        }
    }
}
