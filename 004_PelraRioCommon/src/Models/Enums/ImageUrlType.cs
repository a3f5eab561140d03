/*
 * Categories of image URL, such as user-owned or absolute.
 */
namespace PelraRio.Common.Models.Enums
{
    public enum ImageUrlType
    {
        Zaldevan,
        ZaldevanBodyOfWater,
        User,
        Absolute,
        OtherUser,
    }
}
