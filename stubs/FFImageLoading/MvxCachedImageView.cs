// Stand-in for FFImageLoading.Cross (MvxCachedImageView): an image view whose image comes from a path or a stream,
// with placeholders, downsampling and transformations. Plain: nothing is drawn, so nothing is loaded and neither
// OnSuccess nor OnError is raised; the view keeps what is set on it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Widget;
using FFImageLoading.Args;
using FFImageLoading.Work;

namespace FFImageLoading.Cross
{
    public class MvxCachedImageView : ImageView
    {
        public MvxCachedImageView(Context context)
            : base(context)
        {
        }

        public MvxCachedImageView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
        }

        protected MvxCachedImageView(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        public string ImagePath { get; set; }

        public Func<CancellationToken, Task<Stream>> ImageStream { get; set; }

        public string LoadingPlaceholderImagePath { get; set; }

        public string ErrorPlaceholderImagePath { get; set; }

        public double DownsampleWidth { get; set; }

        public double DownsampleHeight { get; set; }

        public List<ITransformation> Transformations { get; set; } = new List<ITransformation>();

        public bool TransformPlaceholders { get; set; } = true;

        public int? LoadingDelay { get; set; }

        public event EventHandler<SuccessEventArgs> OnSuccess;

        public event EventHandler<FFImageLoading.Args.ErrorEventArgs> OnError;

        public void Reload()
        {
        }
    }
}

namespace FFImageLoading.Args
{
    public class SuccessEventArgs : EventArgs
    {
    }

    public class ErrorEventArgs : EventArgs
    {
        public ErrorEventArgs(Exception exception) => Exception = exception;

        public Exception Exception { get; }
    }
}
