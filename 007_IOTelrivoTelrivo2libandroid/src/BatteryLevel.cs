/*
 * Wraps a Java battery-level object so .NET code can read its voltage, with every call resolved
 * through the static _members table and sent over JNI to the Java object behind this wrapper's
 * handle.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace IO.Telrivo.Flic2libandroid
{
	// Metadata.xml XPath class reference: path="/api/package[@name='io.telrivo.telrivo2libandroid']/class[@name='BatteryLevel']"
	[global::Android.Runtime.Register ("io/telrivo/telrivo2libandroid/BatteryLevel", DoNotGenerateAcw=true)]
	public sealed class BatteryLevel : global::Java.Lang.Object {

		internal static new IntPtr class_ref {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			// Gives the base Java.Lang.Object this class's method table, so calls made through the
			// base resolve against this Java class.
			get { return _members; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Levels arrive from the button listener; nothing outside this assembly creates one.
		/// </summary>
		internal BatteryLevel (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		/// <summary>
		/// The battery voltage the button reported, in volts.
		/// </summary>
		public float Voltage {
			// Metadata.xml XPath method reference: path="/api/package[@name='io.telrivo.telrivo2libandroid']/class[@name='BatteryLevel']/method[@name='getVoltage' and count(parameter)=0]"
			[global::Android.Runtime.Register ("getVoltage", "()F", "")]
			get {
				// The lookup key is the Java method name, a dot, and its JNI signature; ()F means
				// no arguments and a float result.
				const string __id = "getVoltage.()F";
				try {
					// A nonvirtual call runs getVoltage as declared on this Java class; the class
					// is sealed, so no managed override can exist.
					var __rm = _members.InstanceMethods.InvokeNonvirtualSingleMethod (__id, this, null);
					return __rm;
				} finally {
				}
			}
		}

		/// <summary>
		/// Built once at type load; its Java class name must match the Register attribute, since
		/// every member looks up through it.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("io/telrivo/telrivo2libandroid/BatteryLevel", typeof (BatteryLevel));
	}
}
