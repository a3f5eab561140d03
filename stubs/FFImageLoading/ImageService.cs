// Stand-in for FFImageLoading (ImageService and load requests): a request keeps its source, size and callbacks.
// Plain: Android is not here to draw into, so Into loads nothing and neither callback runs.
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Android.Widget;
using FFImageLoading.Work;

namespace FFImageLoading
{
    public sealed class ImageService
    {
        private ImageService()
        {
        }

        public static ImageService Instance { get; } = new ImageService();

        public TaskParameter LoadStream(Func<CancellationToken, Task<Stream>> stream) => new TaskParameter(stream);
    }
}

namespace FFImageLoading.Work
{
    public interface ITransformation
    {
        string Key { get; }
    }

    public sealed class TaskParameter
    {
        internal TaskParameter(Func<CancellationToken, Task<Stream>> stream) => Stream = stream;

        public Func<CancellationToken, Task<Stream>> Stream { get; }

        public int DownSampleWidth { get; private set; }

        public Action OnSuccess { get; private set; }

        public Action<Exception> OnError { get; private set; }

        public TaskParameter DownSample(int width = 0)
        {
            DownSampleWidth = width;
            return this;
        }

        public TaskParameter Success(Action action)
        {
            OnSuccess = action;
            return this;
        }

        public TaskParameter Error(Action<Exception> action)
        {
            OnError = action;
            return this;
        }

        public void Into(ImageView imageView)
        {
        }
    }
}
