/*
 * Names the tracker firmware image bundled in the assembly and opens it as an embedded resource
 * stream.
 */
using System.IO;
using System.Reflection;

namespace PelraRio
{
	public static class TrackerFirmware
	{
	    public static string Filename => $"tracker.{FirmwareName}.img";

		public static string FirmwareName => "RC.0.6.113";
		
		/// <summary>
		/// Any difference counts, including older, newer or null names, because the names are not
		/// compared as versions.
		/// </summary>
		public static bool UpdateAvailable(string currentFirmwareName) => currentFirmwareName != FirmwareName;

		/// <summary>
		/// Null when no resource named "PelraRio.tracker.&lt;name&gt;.img" is embedded.
		/// </summary>
		public static Stream Firmware() => Assembly.GetExecutingAssembly().GetManifestResourceStream("PelraRio." + Filename);
	}
}
