/*
 * Kinds of shared entity. Challenge is the only member and has the value 0.
 */
namespace JalvoTro.Web.Api.Models.Social
{
    public enum SharedEntityTypeEnum
    {
        Challenge
    }
}
