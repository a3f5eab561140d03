/*
 * Kinds of expert numbered from 1, so the default value of zero matches no member.
 */
namespace JalvoTro.Shared.Enums
{
    public enum ExpertKind
    {
        Captain = 1,
        Guide,
        Pro,
        Regional,
        YouTuber
    }
}
