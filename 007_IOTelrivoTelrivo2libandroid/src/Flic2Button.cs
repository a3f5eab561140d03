/*
 * Wraps a Java button object. Its properties read the address, name, identifiers, firmware,
 * connection state and ready time, and its methods register a listener and start or stop a
 * connection, all as nonvirtual JNI calls resolved through the static _members table. Java strings
 * come back as local references, which are copied into .NET strings and released. Listeners passed
 * to AddListener are Flic2ButtonListener subclasses, whose overrides Java then calls back.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace IO.Telrivo.Flic2libandroid
{
	// Metadata.xml XPath class reference: path="/api/package[@name='io.telrivo.telrivo2libandroid']/class[@name='Flic2Button']"
	[global::Android.Runtime.Register ("io/telrivo/telrivo2libandroid/Flic2Button", DoNotGenerateAcw=true)]
	public sealed class Flic2Button : global::Java.Lang.Object {

		/// <summary>
		/// Hides the base class_ref with the JNI handle of this type's Java class.
		/// </summary>
		internal static new IntPtr class_ref {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			// Lets the base Java.Lang.Object resolve its calls against this class's method table.
			get { return _members; }
		}

		/// <summary>
		/// Reports this class's Java class and managed type to the base Java.Lang.Object; both come
		/// from _members.
		/// </summary>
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
		/// Buttons come from Flic2Manager and the scan callback; nothing outside this assembly
		/// creates one.
		/// </summary>
		internal Flic2Button (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		/// <summary>
		/// Each property get makes a new JNI call, so nothing is cached on the managed side and
		/// every read reflects the Java object at that moment.
		/// </summary>
		public string? BdAddr {
			// Metadata.xml XPath method reference: path="/api/package[@name='io.telrivo.telrivo2libandroid']/class[@name='Flic2Button']/method[@name='getBdAddr' and count(parameter)=0]"
			[global::Android.Runtime.Register ("getBdAddr", "()Ljava/lang/String;", "")]
			get {
				// ()Ljava/lang/String; means no arguments and a java.lang.String result; the key
				// pairs that signature with the method name.
				const string __id = "getBdAddr.()Ljava/lang/String;";
				try {
					var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod (__id, this, null);
					// TransferLocalRef lets GetString release the local reference after copying
					// the text, so repeated reads leave no references behind; a null Java string
					// gives null, hence string?.
					return global::Android.Runtime.JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
		}

		/// <summary>
		/// A raw int, not an enum: the caller maps each value to its own status.
		/// </summary>
		public int ConnectionState {
			// Metadata.xml XPath method reference: path="/api/package[@name='io.telrivo.telrivo2libandroid']/class[@name='Flic2Button']/method[@name='getConnectionState' and count(parameter)=0]"
			[global::Android.Runtime.Register ("getConnectionState", "()I", "")]
			get {
				const string __id = "getConnectionState.()I";
				try {
					// The Java int (I) is passed through unchanged.
					var __rm = _members.InstanceMethods.InvokeNonvirtualInt32Method (__id, this, null);
					return __rm;
				} finally {
				}
			}
		}

		public int FirmwareVersion {
			// Metadata.xml XPath method reference: path="/api/package[@name='io.telrivo.telrivo2libandroid']/class[@name='Flic2Button']/method[@name='getFirmwareVersion' and count(parameter)=0]"
			[global::Android.Runtime.Register ("getFirmwareVersion", "()I", "")]
			get {
				const string __id = "getFirmwareVersion.()I";
				try {
					var __rm = _members.InstanceMethods.InvokeNonvirtualInt32Method (__id, this, null);
					return __rm;
				} finally {
				}
			}
		}

		public string? Name {
			// Metadata.xml XPath method reference: path="/api/package[@name='io.telrivo.telrivo2libandroid']/class[@name='Flic2Button']/method[@name='getName' and count(parameter)=0]"
			[global::Android.Runtime.Register ("getName", "()Ljava/lang/String;", "")]
			get {
				// Same pattern as BdAddr: the string result is copied and its local reference
				// released.
				const string __id = "getName.()Ljava/lang/String;";
				try {
					var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod (__id, this, null);
					return global::Android.Runtime.JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
		}

		/// <summary>
		/// The timestamp of the button's last OnReady, on the same clock as the click timestamps.
		/// </summary>
		public long ReadyTimestamp {
			// Metadata.xml XPath method reference: path="/api/package[@name='io.telrivo.telrivo2libandroid']/class[@name='Flic2Button']/method[@name='getReadyTimestamp' and count(parameter)=0]"
			[global::Android.Runtime.Register ("getReadyTimestamp", "()J", "")]
			get {
				const string __id = "getReadyTimestamp.()J";
				try {
					// J in the signature is a Java long, read as a 64-bit C# long.
					var __rm = _members.InstanceMethods.InvokeNonvirtualInt64Method (__id, this, null);
					return __rm;
				} finally {
				}
			}
		}

		public string? Uuid {
			// Metadata.xml XPath method reference: path="/api/package[@name='io.telrivo.telrivo2libandroid']/class[@name='Flic2Button']/method[@name='getUuid' and count(parameter)=0]"
			[global::Android.Runtime.Register ("getUuid", "()Ljava/lang/String;", "")]
			get {
				const string __id = "getUuid.()Ljava/lang/String;";
				try {
					var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod (__id, this, null);
					return global::Android.Runtime.JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='io.telrivo.telrivo2libandroid']/class[@name='Flic2Button']/method[@name='addListener' and count(parameter)=1 and parameter[1][@type='io.telrivo.telrivo2libandroid.Flic2ButtonListener']]"
		[global::Android.Runtime.Register ("addListener", "(Lio/telrivo/telrivo2libandroid/Flic2ButtonListener;)V", "")]
		public unsafe void AddListener (global::IO.Telrivo.Flic2libandroid.Flic2ButtonListener? listener)
		{
			const string __id = "addListener.(Lio/telrivo/telrivo2libandroid/Flic2ButtonListener;)V";
			try {
				// One argument slot on the stack, for the single listener parameter.
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// A null listener goes to Java as a null reference; otherwise the listener's own
				// JNI handle is passed, so it must already have a Java instance, which the
				// Flic2ButtonListener constructor creates.
				__args [0] = new JniArgumentValue ((listener == null) ? IntPtr.Zero : ((global::Java.Lang.Object) listener).Handle);
				_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
			} finally {
				// Keeps the managed listener reachable until the Java call returns, so its handle
				// is not released while Java is reading it.
				global::System.GC.KeepAlive (listener);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='io.telrivo.telrivo2libandroid']/class[@name='Flic2Button']/method[@name='connect' and count(parameter)=0]"
		[global::Android.Runtime.Register ("connect", "()V", "")]
		public unsafe void Connect ()
		{
			const string __id = "connect.()V";
			try {
				// No arguments, so a null argument pointer is passed.
				_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, null);
			} finally {
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='io.telrivo.telrivo2libandroid']/class[@name='Flic2Button']/method[@name='disconnectOrAbortPendingConnection' and count(parameter)=0]"
		[global::Android.Runtime.Register ("disconnectOrAbortPendingConnection", "()V", "")]
		public unsafe void DisconnectOrAbortPendingConnection ()
		{
			const string __id = "disconnectOrAbortPendingConnection.()V";
			try {
				// Same call shape as Connect; only the Java method differs.
				_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, null);
			} finally {
			}
		}

		/// <summary>
		/// Created once at type load; every lookup above uses this Java class name, which must
		/// match the Register attribute.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("io/telrivo/telrivo2libandroid/Flic2Button", typeof (Flic2Button));
	}
}
