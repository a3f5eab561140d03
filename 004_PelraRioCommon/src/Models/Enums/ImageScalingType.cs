/*
 * Ways an image is fitted or shaped when displayed.
 */
namespace PelraRio.Common.Models.Enums
{
    public enum ImageScalingType
    {
        AspectFill,
        AspectFit,
        CircularOutlined,
        Square,
        ThreeToTwo,
    }
}
