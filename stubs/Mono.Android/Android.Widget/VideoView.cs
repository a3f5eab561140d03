// Stand-in for Android.Widget.VideoView (Mono.Android): plays a video. There is no media player here:
// the view keeps the URI and position the code sets, and no video is ever prepared or played.
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    [Register ("android/widget/VideoView", DoNotGenerateAcw = true)]
    public class VideoView : View
    {
        public VideoView (Context context)
            : base (context)
        {
        }

        Android.Net.Uri videoUri;

        /// <summary>Raised when the video is ready to play; there is no media player here, so it is never ready.</summary>
        public event EventHandler Prepared;

        public virtual void SetVideoURI (Android.Net.Uri uri) => videoUri = uri;

        internal virtual int CurrentPosition { get; private set; }

        public virtual void Start ()
        {
        }

        public virtual void SeekTo (int msec) => CurrentPosition = msec;

        public void SetZOrderOnTop (bool onTop)
        {
        }
    }
}
