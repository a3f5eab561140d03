/*
 * Dark theme colours as fixed hex strings, added to the shared colours inherited from
 * PaletteCommon. Toast and separator colours match the light palette, while text and backgrounds
 * are light on dark.
 */
namespace PelraRio.Common.ViewModels.Palettes
{
    public class PaletteDark : PaletteCommon, IPalette
    {
        public string BackgroundColor => "#383838";
        public string PanelBackgroundColor => "#2b2b2b";
        public string TextColor => "#ffffff";
        public string ButtonForeground => "#eeeeee";
        public string ButtonOpenShop => "#f1c231";
        public string AlternateBackgroundColor => "#000000";
        public string SyncButton => "#ffffff";
        public string TableCell => "#333333";
        public string DeviceToastBackground => "#0000FF";
        public string ErrorToastBackground => "#FF0000";
        public string ToastText => "#FFFFFF";
        public string SeparatorColor => "#e3e3e3";
        public string ToolKitStatsTextColor => "#ffffff";
        /// <summary>
        /// The stats header and stats screen layout use a white background with black header text,
        /// the reverse of the light palette.
        /// </summary>
        public string StatsHeaderBackGroundColor => "#ffffff";
        public string StatsHeaderTextColor => "#000000";
        public string StatscreenLayoutBackgroundColor => "#ffffff";

    }
}
