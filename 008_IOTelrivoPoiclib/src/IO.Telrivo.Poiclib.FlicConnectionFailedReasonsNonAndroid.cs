/*
 * Holds named negative int codes for connection-failure reasons, exposed as C# constants so
 * callers can compare a received code without a Java call. The values run from -3 to -18, and no
 * member has -1, -2 or -6 through -9, so a code in those gaps has no name here. Because they are
 * const, their values are copied into calling code when it compiles. The class can also be created
 * through its public constructor, which allocates a matching Java object through JNI in two steps
 * around SetHandle.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace IO.Telrivo.Poiclib {
	// Metadata.xml XPath class reference: path="/api/package[@name='io.flic.poiclib']/class[@name='FlicConnectionFailedReasonsNonAndroid']"
	[global::Android.Runtime.Register ("io/flic/poiclib/FlicConnectionFailedReasonsNonAndroid", DoNotGenerateAcw=true)]
	public class FlicConnectionFailedReasonsNonAndroid : Java.Lang.Object {
		// Metadata.xml XPath field reference: path="/api/package[@name='io.flic.poiclib']/class[@name='FlicConnectionFailedReasonsNonAndroid']/field[@name='BUTTON_CHARACTERISTIC_DESCRIPTOR_NOT_FOUND']"
		[global::Android.Runtime.Register ("BUTTON_CHARACTERISTIC_DESCRIPTOR_NOT_FOUND")]
		public const int ButtonCharacteristicDescriptorNotFound = (int) -18;

		// Metadata.xml XPath field reference: path="/api/package[@name='io.flic.poiclib']/class[@name='FlicConnectionFailedReasonsNonAndroid']/field[@name='BUTTON_CHARACTERISTIC_NOT_FOUND']"
		[global::Android.Runtime.Register ("BUTTON_CHARACTERISTIC_NOT_FOUND")]
		public const int ButtonCharacteristicNotFound = (int) -15;

		// Metadata.xml XPath field reference: path="/api/package[@name='io.flic.poiclib']/class[@name='FlicConnectionFailedReasonsNonAndroid']/field[@name='BUTTON_SERVICE_NOT_FOUND']"
		[global::Android.Runtime.Register ("BUTTON_SERVICE_NOT_FOUND")]
		public const int ButtonServiceNotFound = (int) -14;

		// Metadata.xml XPath field reference: path="/api/package[@name='io.flic.poiclib']/class[@name='FlicConnectionFailedReasonsNonAndroid']/field[@name='CONFIG_CHARACTERISTIC_DESCRIPTOR_NOT_FOUND']"
		[global::Android.Runtime.Register ("CONFIG_CHARACTERISTIC_DESCRIPTOR_NOT_FOUND")]
		public const int ConfigCharacteristicDescriptorNotFound = (int) -17;

		// Metadata.xml XPath field reference: path="/api/package[@name='io.flic.poiclib']/class[@name='FlicConnectionFailedReasonsNonAndroid']/field[@name='CONFIG_CHARACTERISTIC_NOT_FOUND']"
		[global::Android.Runtime.Register ("CONFIG_CHARACTERISTIC_NOT_FOUND")]
		public const int ConfigCharacteristicNotFound = (int) -16;

		// Metadata.xml XPath field reference: path="/api/package[@name='io.flic.poiclib']/class[@name='FlicConnectionFailedReasonsNonAndroid']/field[@name='CONNECT_GATT_RETURNED_FALSE']"
		[global::Android.Runtime.Register ("CONNECT_GATT_RETURNED_FALSE")]
		public const int ConnectGattReturnedFalse = (int) -4;

		// Metadata.xml XPath field reference: path="/api/package[@name='io.flic.poiclib']/class[@name='FlicConnectionFailedReasonsNonAndroid']/field[@name='CONNECT_GATT_RETURNED_NULL']"
		[global::Android.Runtime.Register ("CONNECT_GATT_RETURNED_NULL")]
		public const int ConnectGattReturnedNull = (int) -5;

		// Metadata.xml XPath field reference: path="/api/package[@name='io.flic.poiclib']/class[@name='FlicConnectionFailedReasonsNonAndroid']/field[@name='DEVICE_NAME_CHARACTERISTIC_NOT_FOUND']"
		[global::Android.Runtime.Register ("DEVICE_NAME_CHARACTERISTIC_NOT_FOUND")]
		public const int DeviceNameCharacteristicNotFound = (int) -13;

		// Metadata.xml XPath field reference: path="/api/package[@name='io.flic.poiclib']/class[@name='FlicConnectionFailedReasonsNonAndroid']/field[@name='GAP_AND_BUTTON_SERVICE_NOT_FOUND']"
		[global::Android.Runtime.Register ("GAP_AND_BUTTON_SERVICE_NOT_FOUND")]
		public const int GapAndButtonServiceNotFound = (int) -11;

		// Metadata.xml XPath field reference: path="/api/package[@name='io.flic.poiclib']/class[@name='FlicConnectionFailedReasonsNonAndroid']/field[@name='GAP_SERVICE_NOT_FOUND']"
		[global::Android.Runtime.Register ("GAP_SERVICE_NOT_FOUND")]
		public const int GapServiceNotFound = (int) -12;

		// Metadata.xml XPath field reference: path="/api/package[@name='io.flic.poiclib']/class[@name='FlicConnectionFailedReasonsNonAndroid']/field[@name='GATT_CONNECT_RETURNED_FALSE']"
		[global::Android.Runtime.Register ("GATT_CONNECT_RETURNED_FALSE")]
		public const int GattConnectReturnedFalse = (int) -3;

		// Metadata.xml XPath field reference: path="/api/package[@name='io.flic.poiclib']/class[@name='FlicConnectionFailedReasonsNonAndroid']/field[@name='NO_SERVICES_FOUND']"
		[global::Android.Runtime.Register ("NO_SERVICES_FOUND")]
		public const int NoServicesFound = (int) -10;

		/// <summary>
		/// Returns the JNI class handle _members resolved for the registered Java class name.
		/// </summary>
		internal static new IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		/// <summary>
		/// Gives the base Java.Lang.Object this class's member table, so method lookups target this
		/// Java class.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// Reports this class's JNI handle to the base type, matching class_ref.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		/// <summary>
		/// Reports typeof(FlicConnectionFailedReasonsNonAndroid), the type _members was built with,
		/// even when the instance is a subclass.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Protected, because the class is not sealed: it wraps an existing Java reference for this
		/// type or a subclass without creating a new Java object.
		/// </summary>
		protected FlicConnectionFailedReasonsNonAndroid (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='io.flic.poiclib']/class[@name='FlicConnectionFailedReasonsNonAndroid']/constructor[@name='FlicConnectionFailedReasonsNonAndroid' and count(parameter)=0]"
		[global::Android.Runtime.Register (".ctor", "()V", "")]
		public unsafe FlicConnectionFailedReasonsNonAndroid () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// The base call passed IntPtr.Zero, so Handle is non-zero only if a handle was already
			// attached during construction. In that case a second Java object must not be created.
			if (Handle != IntPtr.Zero)
				return;

			try {
				// Passes GetType() rather than this class's type, so a subclass instance is
				// created for its own runtime type.
				var __r = _members.InstanceMethods.StartCreateInstance ("()V", GetType (), null);
				// The wrapper takes ownership of the new local reference from StartCreateInstance.
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				// Runs after SetHandle, so the wrapper already holds the handle when the Java
				// "()V" constructor step finishes.
				_members.InstanceMethods.FinishCreateInstance ("()V", this, null);
			} finally {
			}
		}

		/// <summary>
		/// Static member table tied to the JNI class name. Class lookup and the constructor calls
		/// above go through it.
		/// </summary>
		static readonly JniPeerMembers _members =  new XAPeerMembers ("io/flic/poiclib/FlicConnectionFailedReasonsNonAndroid", typeof (FlicConnectionFailedReasonsNonAndroid));
	}
}
