using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Plugin.CurrentActivity;
using PelraRio.Common.ServiceDefinition;

namespace LorveNex.Droid.Plugins
{
    /// <summary>
    /// Shares through the system share sheet. ShareText's task ends when the user is back in the
    /// app (ActivityBase completes ShareTcs on its next resume).
    /// </summary>
    public class ShareService : IShareService
    {
        /// <summary>
        /// The request code ActivityBase recognises as the share sheet's result.
        /// </summary>
        const int ShareRequestCode = 42069;
        const string FacebookPackage = "com.facebook.katana";

        public static TaskCompletionSource<bool> ShareTcs { get; private set; }

        public bool CanShareFacebook => Application.Context.PackageManager.GetLaunchIntentForPackage(FacebookPackage) != null;

        public Task ShareText(string subject, string text)
        {
            ShareTcs = new TaskCompletionSource<bool>();

            var intent = new Intent(Intent.ActionSend);
            intent.SetType("text/plain");
            intent.PutExtra(Intent.ExtraSubject, subject);
            intent.PutExtra(Intent.ExtraText, text);
            CrossCurrentActivity.Current.Activity.StartActivityForResult(Intent.CreateChooser(intent, subject), ShareRequestCode);

            return ShareTcs.Task;
        }

        /// <summary>
        /// Hands the link to the Facebook app's share screen.
        /// </summary>
        public void ShareFacebook(string linkUrl)
        {
            var intent = new Intent(Intent.ActionSend);
            intent.SetType("text/plain");
            intent.PutExtra(Intent.ExtraText, linkUrl);
            intent.SetPackage(FacebookPackage);
            CrossCurrentActivity.Current.Activity.StartActivity(intent);
        }
    }
}
