/*
 * Formatting modes for text entry: normal, all caps or multiline.
 */
namespace PelraRio.Common.Models.Interaction
{
    public enum TextFormat
    {
        Normal,
        AllCaps,
        Multiline,
    }
}
