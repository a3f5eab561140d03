/*
 * Fixed colours shared by the light and dark palettes, which inherit from this class. Most are hex
 * strings, and one is a System.Drawing Color.
 */
using System.Drawing;

namespace PelraRio.Common.ViewModels.Palettes
{
    public class PaletteCommon
    {
        public string StartTripBackground => "#17AA25";
        public string StopTripBackground => "#D72C21";
        public string StartStopTripForeground => "#ffffff";
        public string TableSeparatorColor => "#d3d3d3";
        public string HeaderAltColor => "#F6B419";
        public string ClearTackleBackground => "#000000";
        public Color BluetoothDeviceConnected { get; } = Color.Blue;
    }
}
