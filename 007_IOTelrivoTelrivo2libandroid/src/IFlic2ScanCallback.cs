using System;
using Android.Runtime;
using Java.Interop;

namespace IO.Telrivo.Flic2libandroid
{
	/// <summary>
	/// The callback interface registers the same Java name as Telrivo2ScanCallback, which carries
	/// its result codes. The third Register argument names the invoker that wraps Java objects
	/// implementing it.
	/// </summary>
	// Metadata.xml XPath interface reference: path="/api/package[@name='io.telrivo.telrivo2libandroid']/interface[@name='Telrivo2ScanCallback']"
	[global::Android.Runtime.Register ("io/telrivo/telrivo2libandroid/Telrivo2ScanCallback", "", "IO.Telrivo.Flic2libandroid.IFlic2ScanCallbackInvoker")]
	public interface IFlic2ScanCallback : IJavaObject, IDisposable, IJavaPeerable {

		/// <summary>
		/// result is one of the Telrivo2ScanCallback codes; button is the new button on success.
		/// </summary>
		// Metadata.xml XPath method reference: path="/api/package[@name='io.telrivo.telrivo2libandroid']/interface[@name='Telrivo2ScanCallback']/method[@name='onComplete' and count(parameter)=3 and parameter[1][@type='int'] and parameter[2][@type='int'] and parameter[3][@type='io.telrivo.telrivo2libandroid.Flic2Button']]"
		[global::Android.Runtime.Register ("onComplete", "(IILio/telrivo/telrivo2libandroid/Flic2Button;)V", "GetOnComplete_IILio_telrivo_telrivo2libandroid_Flic2Button_Handler:IO.Telrivo.Flic2libandroid.IFlic2ScanCallbackInvoker, IO.Telrivo.Telrivo2libandroid")]
		void OnComplete (int result, int subCode, global::IO.Telrivo.Flic2libandroid.Flic2Button? button);

		// Metadata.xml XPath method reference: path="/api/package[@name='io.telrivo.telrivo2libandroid']/interface[@name='Telrivo2ScanCallback']/method[@name='onConnected' and count(parameter)=0]"
		[global::Android.Runtime.Register ("onConnected", "()V", "GetOnConnectedHandler:IO.Telrivo.Flic2libandroid.IFlic2ScanCallbackInvoker, IO.Telrivo.Telrivo2libandroid")]
		void OnConnected ();

		// Metadata.xml XPath method reference: path="/api/package[@name='io.telrivo.telrivo2libandroid']/interface[@name='Telrivo2ScanCallback']/method[@name='onDiscovered' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[global::Android.Runtime.Register ("onDiscovered", "(Ljava/lang/String;)V", "GetOnDiscovered_Ljava_lang_String_Handler:IO.Telrivo.Flic2libandroid.IFlic2ScanCallbackInvoker, IO.Telrivo.Telrivo2libandroid")]
		void OnDiscovered (string? bdAddr);

		// Metadata.xml XPath method reference: path="/api/package[@name='io.telrivo.telrivo2libandroid']/interface[@name='Telrivo2ScanCallback']/method[@name='onDiscoveredAlreadyPairedButton' and count(parameter)=1 and parameter[1][@type='io.telrivo.telrivo2libandroid.Flic2Button']]"
		[global::Android.Runtime.Register ("onDiscoveredAlreadyPairedButton", "(Lio/telrivo/telrivo2libandroid/Flic2Button;)V", "GetOnDiscoveredAlreadyPairedButton_Lio_telrivo_telrivo2libandroid_Flic2Button_Handler:IO.Telrivo.Flic2libandroid.IFlic2ScanCallbackInvoker, IO.Telrivo.Telrivo2libandroid")]
		void OnDiscoveredAlreadyPairedButton (global::IO.Telrivo.Flic2libandroid.Flic2Button? button);
	}
}
