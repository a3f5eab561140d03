/*
 * Rod powers numbered from UltraLight at 6 through UltraHeavy at 13, so values below 6 match no
 * member; each Description is the spaced display name.
 */
using System.ComponentModel;

namespace JalvoTro.Shared.Enums
{
    public enum RodPower
    {
        [Description("Ultra Light")]
        UltraLight = 6,
        [Description("Light")]
        Light,
        [Description("Medium Light")]
        MediumLight,
        [Description("Medium")]
        Medium,
        [Description("Medium Heavy")]
        MediumHeavy,
        [Description("Heavy")]
        Heavy,
        [Description("Extra Heavy")]
        ExtraHeavy,
        [Description("Ultra Heavy")]
        UltraHeavy
    }
}
