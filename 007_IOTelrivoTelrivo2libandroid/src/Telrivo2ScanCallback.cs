using System;
using Android.Runtime;

namespace IO.Telrivo.Flic2libandroid
{
	// Metadata.xml XPath class reference: path="/api/package[@name='io.telrivo.telrivo2libandroid']/class[@name='Telrivo2ScanCallback']"
	[global::Android.Runtime.Register ("io/telrivo/telrivo2libandroid/Telrivo2ScanCallback", DoNotGenerateAcw=true)]
	public abstract class Telrivo2ScanCallback : global::Java.Lang.Object {
		// Metadata.xml XPath field reference: path="/api/package[@name='io.telrivo.telrivo2libandroid']/class[@name='Telrivo2ScanCallback']/field[@name='RESULT_FAILED_ALREADY_RUNNING']"
		[Register ("RESULT_FAILED_ALREADY_RUNNING")]
		public const int ResultFailedAlreadyRunning = (int) 1;
		// Metadata.xml XPath field reference: path="/api/package[@name='io.telrivo.telrivo2libandroid']/class[@name='Telrivo2ScanCallback']/field[@name='RESULT_FAILED_BLUETOOTH_OFF']"
		[Register ("RESULT_FAILED_BLUETOOTH_OFF")]
		public const int ResultFailedBluetoothOff = (int) 2;
		// Metadata.xml XPath field reference: path="/api/package[@name='io.telrivo.telrivo2libandroid']/class[@name='Telrivo2ScanCallback']/field[@name='RESULT_FAILED_BUTTON_ALREADY_CONNECTED_TO_OTHER_DEVICE']"
		[Register ("RESULT_FAILED_BUTTON_ALREADY_CONNECTED_TO_OTHER_DEVICE")]
		public const int ResultFailedButtonAlreadyConnectedToOtherDevice = (int) 5;
		// Metadata.xml XPath field reference: path="/api/package[@name='io.telrivo.telrivo2libandroid']/class[@name='Telrivo2ScanCallback']/field[@name='RESULT_FAILED_CONNECT_TIMED_OUT']"
		[Register ("RESULT_FAILED_CONNECT_TIMED_OUT")]
		public const int ResultFailedConnectTimedOut = (int) 6;
		// Metadata.xml XPath field reference: path="/api/package[@name='io.telrivo.telrivo2libandroid']/class[@name='Telrivo2ScanCallback']/field[@name='RESULT_FAILED_NO_NEW_BUTTONS_FOUND']"
		[Register ("RESULT_FAILED_NO_NEW_BUTTONS_FOUND")]
		public const int ResultFailedNoNewButtonsFound = (int) 4;
		// Metadata.xml XPath field reference: path="/api/package[@name='io.telrivo.telrivo2libandroid']/class[@name='Telrivo2ScanCallback']/field[@name='RESULT_FAILED_SCAN_ERROR']"
		[Register ("RESULT_FAILED_SCAN_ERROR")]
		public const int ResultFailedScanError = (int) 3;
		// Metadata.xml XPath field reference: path="/api/package[@name='io.telrivo.telrivo2libandroid']/class[@name='Telrivo2ScanCallback']/field[@name='RESULT_FAILED_VERIFY_TIMED_OUT']"
		[Register ("RESULT_FAILED_VERIFY_TIMED_OUT")]
		public const int ResultFailedVerifyTimedOut = (int) 7;
		// Metadata.xml XPath field reference: path="/api/package[@name='io.telrivo.telrivo2libandroid']/class[@name='Telrivo2ScanCallback']/field[@name='RESULT_SUCCESS']"
		[Register ("RESULT_SUCCESS")]
		public const int ResultSuccess = (int) 0;

		/// <summary>
		/// The internal constructor means only this assembly can derive from the type, so outside
		/// code reads the result codes but cannot subclass the binding. DoNotGenerateAcw means no
		/// Java wrapper is emitted; the Java class itself is the one registered under this name.
		/// </summary>
		internal Telrivo2ScanCallback ()
		{
		}
	}

	/// <summary>
	/// This type registers the same Java name as Telrivo2ScanCallback, so both map to one Java
	/// class. The Obsolete error flag turns any use into a compile error, and callers must read the
	/// codes through Telrivo2ScanCallback instead.
	/// </summary>
	[global::Android.Runtime.Register ("io/telrivo/telrivo2libandroid/Telrivo2ScanCallback", DoNotGenerateAcw=true)]
	[global::System.Obsolete ("Use the 'Telrivo2ScanCallback' type. This type will be removed in a future release.", true)]
	public abstract class Telrivo2ScanCallbackConsts : global::IO.Telrivo.Flic2libandroid.Telrivo2ScanCallback {

		/// <summary>
		/// With a private constructor and an abstract class, no instance or subclass can exist; the
		/// type only carries the inherited constants.
		/// </summary>
		private Telrivo2ScanCallbackConsts () : base ()
		{
		}
	}
}
