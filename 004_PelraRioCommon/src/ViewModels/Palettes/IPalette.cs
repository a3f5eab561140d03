/*
 * Named theme colors for views. Every member is a string except BluetoothDeviceConnected, and the
 * alias fixes Color to System.Drawing.Color. The members cover panels, backgrounds and text,
 * buttons, trip start and stop, toasts, separators, stats headers and layouts, and a header
 * alternate color.
 */
using System.Drawing;
using Color = System.Drawing.Color;

namespace PelraRio.Common.ViewModels.Palettes
{
    public interface IPalette
    {
        #region general
        /// <summary>
        /// The general region groups the panel, background and text colors.
        /// </summary>
        string PanelBackgroundColor { get; }
        string BackgroundColor { get; }
        string TextColor { get; }
        #endregion
        string ButtonForeground { get; }
        string StartStopTripForeground { get; }
        string StartTripBackground { get; }
        string StopTripBackground { get; }
        string ClearTackleBackground { get; }
        string ButtonOpenShop { get; }
        string AlternateBackgroundColor { get; }
        string SyncButton { get; }
        string TableCell { get; }
        string DeviceToastBackground { get; }
        string ErrorToastBackground { get; }
        string ToastText { get; }
        string TableSeparatorColor { get; }
        string SeparatorColor { get; }
        string StatsHeaderBackGroundColor { get; }
        string StatsHeaderTextColor { get; }
        string StatscreenLayoutBackgroundColor { get; }
        string ToolKitStatsTextColor { get; }
        string HeaderAltColor { get; }

        /// <summary>
        /// The only member typed as a Color value rather than a string.
        /// </summary>
        Color BluetoothDeviceConnected { get; }
    }
}
