using Android.App;

namespace LorveNex.Droid.Views
{
    /// <summary>
    /// Opened from a push notification with its deep link as the intent's data, which it follows
    /// as a deep link is followed.
    /// </summary>
    [Activity(NoHistory = true)]
    public class NotificationActivity : DeepLinkingActivity
    {
    }
}
