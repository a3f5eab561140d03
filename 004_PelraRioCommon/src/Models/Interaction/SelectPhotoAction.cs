/*
 * Request to obtain a photo from a given source, with an optional compression ratio that is null
 * when not given; each instance creates its own TaskCompletionSource through which the byte array
 * is returned.
 */
using System.Threading.Tasks;
using PelraRio.Common.Models.Enums;

namespace PelraRio.Common.Models.Interaction
{
    public class SelectPhotoAction
    {
        public PhotoSource PhotoSource { get; private set; }
        public float? CompressionRatio { get; private set; }
        public TaskCompletionSource<byte[]> TaskCompletionSource { get; private set; }

        public SelectPhotoAction(PhotoSource photoSource, float? compressionRatio = null)
        {
            PhotoSource = photoSource;
            CompressionRatio = compressionRatio;
            TaskCompletionSource = new TaskCompletionSource<byte[]>();
        }
    }
}
