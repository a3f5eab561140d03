using System;
using System.Text;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Provider;
using Xamarin.Auth.Presenters;

namespace LorveNex.Example
{
    /// <summary>
    /// An activity the app's activity started for a result (the share sheet, the camera, the photo picker, a sign-in screen) is
    /// on top of the app: the screen shows it until it is answered or `back` cancels it; the app's activity then gets the
    /// result and resumes.
    /// An OAuth sign-in page (a browser) is on top too, until the provider's redirect answers it.
    /// </summary>
    public sealed partial class AppHost
    {
        void WatchStartedActivities()
            => Activity.StartedForResultChanged += (s, e) =>
            {
                var started = StartedScreen();
                lock (_notices)
                    _notices.Add((started ?? "back in the app").TrimEnd());
                Interlocked.Increment(ref _changes);
                Interlocked.Increment(ref _screenChanges);
            };

        /// <summary>What the activity on top of the app shows: the camera, the photo picker, the share sheet's subject and text, or the started screen.</summary>
        string StartedScreen()
        {
            var started = Presenter.CurrentActivity?.StartedForResult;
            if (started == null)
                return OAuthLoginPresenter.Pending is var page && page != null
                    ? $"sign-in page: {page.AuthorizeUrl} (signin <id> <email> <name> answers it, signin alone refuses)\n" : null;
            var text = new StringBuilder();
            var target = started.GetParcelableExtra(Intent.ExtraIntent) as Intent;
            var photos = target?.Action == MediaStore.ActionImageCapture ? "camera" : target?.Action == Intent.ActionGetContent ? "photo picker" : null;
            if (photos != null)
                text.AppendLine($"{photos}: {started.GetStringExtra(Intent.ExtraTitle)} (photo <file> answers it, back cancels it)");
            else if (target != null)
                text.AppendLine($"share sheet: {started.GetStringExtra(Intent.ExtraTitle)} (back returns to the app)")
                    .AppendLine($"  subject: {target.GetStringExtra(Intent.ExtraSubject)}")
                    .AppendLine($"  text: {target.GetStringExtra(Intent.ExtraText)}");
            else
                text.AppendLine($"{started.Action} (signin <id> <email> <name> answers it, back cancels it)");
            return text.ToString();
        }

        /// <summary>The back button leaves the activity on top of the app, if any: the app's activity gets Canceled.</summary>
        bool BackFromStarted()
        {
            var activity = Presenter.CurrentActivity;
            if (activity?.StartedForResult == null)
                return false;
            activity.FinishStartedActivity(Result.Canceled, null);
            return true;
        }
    }
}
