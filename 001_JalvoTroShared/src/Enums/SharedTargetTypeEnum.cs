/*
 * Share targets numbered User 1, Group 2 and Global 3; zero matches none of them.
 */
namespace JalvoTro.Shared.Enums
{
    public enum SharedTargetTypeEnum
    {
        User = 1,
        Group,
        Global
    }
}
