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

        public VideoView (Context context, IAttributeSet attrs)
            : base (context, attrs)
        {
        }

        public VideoView (Context context, IAttributeSet attrs, int defStyleAttr)
            : base (context, attrs, defStyleAttr)
        {
        }

        public VideoView (Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes)
            : base (context, attrs, defStyleAttr, defStyleRes)
        {
        }

        protected VideoView (IntPtr javaReference, JniHandleOwnership transfer)
            : base (javaReference, transfer)
        {
        }

        Android.Net.Uri videoUri;

        /// <summary>Raised when the video is ready to play; there is no media player here, so it is never ready.</summary>
        public event EventHandler Prepared;

        public event EventHandler Completion;

        public event EventHandler<Android.Media.MediaPlayer.ErrorEventArgs> Error;

        public virtual void SetVideoURI (Android.Net.Uri uri) => videoUri = uri;

        internal Android.Net.Uri VideoUri => videoUri;

        public virtual bool IsPlaying => false;

        public virtual int CurrentPosition { get; private set; }

        public virtual void Start ()
        {
        }

        public virtual void Pause ()
        {
        }

        public virtual void StopPlayback ()
        {
        }

        public virtual void SeekTo (int msec) => CurrentPosition = msec;

        public void SetZOrderOnTop (bool onTop)
        {
        }
    }
}
