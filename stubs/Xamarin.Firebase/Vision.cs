// Stand-in for Firebase ML Vision (image labelling): the label detector and its options, images and labels. The
// labelling model is not on these machines: the user plays it, telling which labels a photo file shows
// (Recognises); a detection answers those of the file the image's bitmap was decoded from, and none (nothing
// recognised) for any other image.
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using Android.Gms.Tasks;
using Firebase.ML.Vision.Common;
using Firebase.ML.Vision.Label;

namespace Firebase.ML.Vision
{
    public sealed class FirebaseVision : Java.Lang.Object
    {
        private FirebaseVision()
        {
        }

        public static FirebaseVision Instance { get; } = new FirebaseVision();

        public FirebaseVisionLabelDetector GetVisionLabelDetector(FirebaseVisionLabelDetectorOptions options) => new FirebaseVisionLabelDetector(options);
    }
}

namespace Firebase.ML.Vision.Common
{
    public sealed class FirebaseVisionImage : Java.Lang.Object
    {
        private FirebaseVisionImage(Android.Graphics.Bitmap bitmap) => Bitmap = bitmap;

        public Android.Graphics.Bitmap Bitmap { get; }

        public static FirebaseVisionImage FromBitmap(Android.Graphics.Bitmap bitmap) => new FirebaseVisionImage(bitmap);
    }
}

namespace Firebase.ML.Vision.Label
{
    public sealed class FirebaseVisionLabel : Java.Lang.Object
    {
        internal FirebaseVisionLabel(string label) => Label = label;

        public string Label { get; }
    }

    public sealed class FirebaseVisionLabelDetectorOptions : Java.Lang.Object
    {
        private FirebaseVisionLabelDetectorOptions(float confidenceThreshold) => ConfidenceThreshold = confidenceThreshold;

        public float ConfidenceThreshold { get; }

        public sealed class Builder : Java.Lang.Object
        {
            private float _confidenceThreshold = 0.5f;

            public Builder SetConfidenceThreshold(float confidenceThreshold)
            {
                _confidenceThreshold = confidenceThreshold;
                return this;
            }

            public FirebaseVisionLabelDetectorOptions Build() => new FirebaseVisionLabelDetectorOptions(_confidenceThreshold);
        }
    }

    public sealed class FirebaseVisionLabelDetector : Java.Lang.Object
    {
        internal FirebaseVisionLabelDetector(FirebaseVisionLabelDetectorOptions options) => Options = options;

        public FirebaseVisionLabelDetectorOptions Options { get; }

        private static readonly ConcurrentDictionary<string, string[]> Recognised = new ConcurrentDictionary<string, string[]>();

        /// <summary>The model's part, played by the user: the labels the photo file shows.</summary>
        public static void Recognises(string photoFile, params string[] labels) => Recognised[Path.GetFullPath(photoFile)] = labels;

        /// <summary>Succeeds with the labels of the photo the image was decoded from (a list, empty when nothing is recognised).</summary>
        public Task DetectInImage(FirebaseVisionImage image)
        {
            var source = image.Bitmap?.Source;
            var labels = source != null && Recognised.TryGetValue(Path.GetFullPath(source), out var found) ? found : new string[0];
            var task = new Task();
            task.SetResult(new Android.Runtime.JavaList(labels.Select(l => new FirebaseVisionLabel(l))));
            return task;
        }

        public void Close()
        {
        }
    }
}
