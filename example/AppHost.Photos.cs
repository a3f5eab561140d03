using System;
using System.IO;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Media;
using Android.Provider;
using Firebase.ML.Vision.Label;

namespace LorveNex.Example
{
    /// <summary>
    /// The phone's camera and gallery. `photo &lt;file&gt;` answers the camera or photo picker the app started: the camera
    /// app writes the photo to the output the app's intent names and returns Ok; the picker returns the content URI of
    /// the picked photo (put in the phone's gallery). `gallery &lt;file&gt; [label ...]` puts a photo in the phone's gallery
    /// (the camera folder, then the media scanner), and tells the labelling model, which the user plays, what it shows.
    /// </summary>
    public sealed partial class AppHost
    {
        public async Task Photo(string file)
        {
            var activity = Presenter.CurrentActivity;
            var started = activity?.StartedForResult;
            var target = started?.GetParcelableExtra(Intent.ExtraIntent) as Intent ?? started;
            using (var photo = File.OpenRead(file ?? throw new ArgumentException("say which photo file")))
            {
                if (target?.Action == MediaStore.ActionImageCapture)
                {
                    using (var output = Application.ContentResolver.OpenOutputStream((Android.Net.Uri)target.GetParcelableExtra(MediaStore.ExtraOutput)))
                        photo.CopyTo(output);
                    activity.FinishStartedActivity(Result.Ok, null);
                }
                else if (target?.Action == Intent.ActionGetContent)
                    activity.FinishStartedActivity(Result.Ok, new Intent(null, InGallery(file).Uri));
                else
                    throw new InvalidOperationException("no camera or photo picker is open");
            }
            await Settle(null);
        }

        public Task Gallery(string file, string[] labels)
        {
            FirebaseVisionLabelDetector.Recognises(InGallery(file ?? throw new ArgumentException("say which photo file")).Path, labels);
            return Task.CompletedTask;
        }

        /// <summary>A copy of the file in the phone's camera folder, scanned into the media store: its path and content URI.</summary>
        Scanned InGallery(string file)
        {
            var folder = Path.Combine(DataFolder, "DCIM", "Camera");
            Directory.CreateDirectory(folder);
            var copy = Path.Combine(folder, Path.GetFileName(file));
            File.Copy(file, copy, true);
            var scanned = new Scanned();
            MediaScannerConnection.ScanFile(Application, new[] { copy }, new[] { "image/jpeg" }, scanned);
            return scanned;
        }

        sealed class Scanned : Java.Lang.Object, MediaScannerConnection.IOnScanCompletedListener
        {
            public string Path { get; private set; }

            public Android.Net.Uri Uri { get; private set; }

            public void OnScanCompleted(string path, Android.Net.Uri uri) => (Path, Uri) = (path, uri);
        }
    }
}
