/*
 * Client platforms with Unknown at zero, so an unset value reads as Unknown.
 */
namespace JalvoTro.Shared.Enums
{
    public enum Platforms
    {
        Unknown = 0,
        IOS = 1,
        Android = 2,
        Web = 3
    }
}
