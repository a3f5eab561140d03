/*
 * Visibility levels, Private 0, FriendsOnly 1 and Public 2; the default is Private.
 */
namespace JalvoTro.Shared.Enums
{
    public enum Permissions
    {
        Private=0,
        FriendsOnly=1,
        Public=2
    }
}
