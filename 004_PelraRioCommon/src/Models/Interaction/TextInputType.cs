/*
 * Kinds of value a text input accepts, from free text to IP address.
 */
namespace PelraRio.Common.Models.Interaction
{
    public enum TextInputType
    {
        Text,
        Integer,
        Decimal,
        NumberWithPunctuation,
        IpAddress,
    }
}
