// Stand-in for Android.Widget.VideoView (Mono.Android): plays a video. There is no media player here:
// the view keeps the URI and position the code sets, no video is ever prepared or played, and a video
// set to play fails to play, as Android's player reports one that it can't open.
using System;
using System.Threading.Tasks;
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
        EventHandler error;
        bool failed;

        /// <summary>Raised when the video is ready to play; there is no media player here, so it is never ready.</summary>
        public event EventHandler Prepared;

        /// <summary>Raised when the video has played to its end; never here.</summary>
        public event EventHandler Completion;

        /// <summary>
        /// Raised when the video fails to play: off the caller's thread, soon after it is set (a handler added once it has
        /// failed hears of it too, as the failure waits in the player's queue until the view's own work is done).
        /// </summary>
        public event EventHandler Error {
            add {
                lock (this) {
                    error += value;
                    if (failed)
                        Task.Run (() => value (this, EventArgs.Empty));
                }
            }
            remove { lock (this) error -= value; }
        }

        public virtual void SetVideoURI (Android.Net.Uri uri)
        {
            videoUri = uri;
            Task.Run (() => {
                EventHandler handlers;
                lock (this) {
                    failed = true;
                    handlers = error;
                }
                handlers?.Invoke (this, EventArgs.Empty);
            });
        }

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
