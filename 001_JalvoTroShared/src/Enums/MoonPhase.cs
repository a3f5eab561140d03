/*
 * The eight moon phases in cycle order, from NewMoon at 0 to WaningCrescent at 7, each with a
 * Description that gives its spaced display name.
 */
using System.ComponentModel;

namespace JalvoTro.Shared.Enums
{
    public enum MoonPhase
    {
        [Description("New Moon")]
        NewMoon=0,

        [Description("Waxing Crescent")]
        WaxingCrescent,

        [Description("First Quarter")]
        FirstQuarter,

        [Description("Waxing Gibbous")]
        WaxingGibbous,

        [Description("Full Moon")]
        FullMoon,

        [Description("Waning Gibbous")]
        WaningGibbous,

        [Description("Third Quarter")]
        ThirdQuarter,

        [Description("Waning Crescent")]
        WaningCrescent
    }
}
