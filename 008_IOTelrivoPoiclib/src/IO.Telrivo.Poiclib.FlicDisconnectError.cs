/*
 * Holds named int codes for disconnect errors as C# constants, readable without a Java call or an
 * instance. The values run from 0 (NoError) to 14, with no member for 3, 5 or 9, so received codes
 * of those values have no name here. The class is sealed and has only an internal constructor that
 * wraps an existing Java reference, so other code cannot create instances.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace IO.Telrivo.Poiclib {
	// Metadata.xml XPath class reference: path="/api/package[@name='io.flic.poiclib']/class[@name='FlicDisconnectError']"
	[global::Android.Runtime.Register ("io/flic/poiclib/FlicDisconnectError", DoNotGenerateAcw=true)]
	public sealed class FlicDisconnectError : Java.Lang.Object {
		// Metadata.xml XPath field reference: path="/api/package[@name='io.flic.poiclib']/class[@name='FlicDisconnectError']/field[@name='BACKEND_UNREACHABLE']"
		[global::Android.Runtime.Register ("BACKEND_UNREACHABLE")]
		public const int BackendUnreachable = (int) 4;

		// Metadata.xml XPath field reference: path="/api/package[@name='io.flic.poiclib']/class[@name='FlicDisconnectError']/field[@name='BUTTON_IS_PRIVATE']"
		[global::Android.Runtime.Register ("BUTTON_IS_PRIVATE")]
		public const int ButtonIsPrivate = (int) 7;

		// Metadata.xml XPath field reference: path="/api/package[@name='io.flic.poiclib']/class[@name='FlicDisconnectError']/field[@name='CONNECTION_FAILED']"
		[global::Android.Runtime.Register ("CONNECTION_FAILED")]
		public const int ConnectionFailed = (int) 1;

		// Metadata.xml XPath field reference: path="/api/package[@name='io.flic.poiclib']/class[@name='FlicDisconnectError']/field[@name='CRYPTOGRAPHIC_FAILURE']"
		[global::Android.Runtime.Register ("CRYPTOGRAPHIC_FAILURE")]
		public const int CryptographicFailure = (int) 8;

		// Metadata.xml XPath field reference: path="/api/package[@name='io.flic.poiclib']/class[@name='FlicDisconnectError']/field[@name='INTERNET_NO_RESPONSE']"
		[global::Android.Runtime.Register ("INTERNET_NO_RESPONSE")]
		public const int InternetNoResponse = (int) 13;

		// Metadata.xml XPath field reference: path="/api/package[@name='io.flic.poiclib']/class[@name='FlicDisconnectError']/field[@name='INVALID_BUTTON']"
		[global::Android.Runtime.Register ("INVALID_BUTTON")]
		public const int InvalidButton = (int) 11;

		// Metadata.xml XPath field reference: path="/api/package[@name='io.flic.poiclib']/class[@name='FlicDisconnectError']/field[@name='INVALID_CREDENTIALS']"
		[global::Android.Runtime.Register ("INVALID_CREDENTIALS")]
		public const int InvalidCredentials = (int) 6;

		// Metadata.xml XPath field reference: path="/api/package[@name='io.flic.poiclib']/class[@name='FlicDisconnectError']/field[@name='NO_ERROR']"
		[global::Android.Runtime.Register ("NO_ERROR")]
		public const int NoError = (int) 0;

		// Metadata.xml XPath field reference: path="/api/package[@name='io.flic.poiclib']/class[@name='FlicDisconnectError']/field[@name='QUICK_VERIFY_TIMEOUT']"
		[global::Android.Runtime.Register ("QUICK_VERIFY_TIMEOUT")]
		public const int QuickVerifyTimeout = (int) 14;

		// Metadata.xml XPath field reference: path="/api/package[@name='io.flic.poiclib']/class[@name='FlicDisconnectError']/field[@name='REBONDING']"
		[global::Android.Runtime.Register ("REBONDING")]
		public const int Rebonding = (int) 10;

		// Metadata.xml XPath field reference: path="/api/package[@name='io.flic.poiclib']/class[@name='FlicDisconnectError']/field[@name='UNKNOWN']"
		[global::Android.Runtime.Register ("UNKNOWN")]
		public const int Unknown = (int) 12;

		// Metadata.xml XPath field reference: path="/api/package[@name='io.flic.poiclib']/class[@name='FlicDisconnectError']/field[@name='UNKNOWN_DATA_RECEIVED']"
		[global::Android.Runtime.Register ("UNKNOWN_DATA_RECEIVED")]
		public const int UnknownDataReceived = (int) 2;

		/// <summary>
		/// Returns the JNI class handle _members resolved for the registered Java class.
		/// </summary>
		internal static new IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		/// <summary>
		/// Supplies this class's member table to the base Java.Lang.Object.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// Reports the same class handle as class_ref to the base type.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		/// <summary>
		/// Reports typeof(FlicDisconnectError), the managed type _members was created with.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// The only constructor. It wraps a Java reference according to the given ownership
		/// transfer and never allocates a Java object itself.
		/// </summary>
		internal FlicDisconnectError (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		/// <summary>
		/// Static member table for the registered JNI class name. It is used only by the
		/// class-handle members above, since the class declares no instance methods.
		/// </summary>
		static readonly JniPeerMembers _members =  new XAPeerMembers ("io/flic/poiclib/FlicDisconnectError", typeof (FlicDisconnectError));
	}
}
