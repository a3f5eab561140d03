/*
 * Where a photo comes from: the camera or the gallery.
 */
namespace PelraRio.Common.Models.Enums
{
    public enum PhotoSource
    {
        Camera,
        Gallery,
    }
}
