// Stand-in for Firebase ML Vision (image labelling): the label detector and its options, images and labels. Plain:
// the labelling model is not on these machines, so a detection task fails saying so and no label is made up.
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

        /// <summary>The model is not here: the task fails.</summary>
        public Task DetectInImage(FirebaseVisionImage image)
        {
            var task = new Task();
            task.SetException(new Java.Lang.Exception("The ML Vision labelling model is not on this machine."));
            return task;
        }

        public void Close()
        {
        }
    }
}
