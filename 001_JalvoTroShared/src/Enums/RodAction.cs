/*
 * Rod actions numbered 1 to 4, each with a display Description; ExtraFast shows as "Extra Fast".
 */
using System.ComponentModel;

namespace JalvoTro.Shared.Enums
{
    public enum RodAction
    {
        [Description("Slow")]
        Slow = 1,
        [Description("Moderate")]
        Moderate,
        [Description("Fast")]
        Fast,
        [Description("Extra Fast")]
        ExtraFast
    }
}
