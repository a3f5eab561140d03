/*
 * Light theme colours as fixed hex strings, added to the shared colours from PaletteCommon. Each
 * property here has a same-named counterpart in PaletteDark with a different or equal value.
 */
namespace PelraRio.Common.ViewModels.Palettes
{
    public class PaletteLight : PaletteCommon, IPalette
    {
        public string PanelBackgroundColor => "#eeeeee";
        public string BackgroundColor => "#ffffff";
        public string TextColor => "#000000";
        public string ButtonForeground => "#000000";
        public string ButtonOpenShop => "#3482de";
        public string AlternateBackgroundColor => "#eeeeee";
        public string SyncButton => "#999999";
        public string TableCell => "#ffffff";
        public string DeviceToastBackground => "#0000FF";
        public string ErrorToastBackground => "#FF0000";
        public string ToastText => "#FFFFFF";
        public string SeparatorColor => "#e3e3e3";
        /// <summary>
        /// Stats text is grey here but white in the dark palette, and the stats header inverts to a
        /// black background with white text.
        /// </summary>
        public string ToolKitStatsTextColor => "#A9A9A9";
        public string StatsHeaderBackGroundColor => "#000000";
        public string StatsHeaderTextColor => "#ffffff";
        public string StatscreenLayoutBackgroundColor => "#000000";

    }
}
