using System;
using Android.Runtime;
using Java.Interop;

namespace IO.Telrivo.Poiclib {
	// Metadata.xml XPath class reference: path="/api/package[@name='io.flic.poiclib']/class[@name='FlicButton']"
	[global::Android.Runtime.Register ("io/flic/poiclib/FlicButton", DoNotGenerateAcw=true)]
	public sealed class FlicButton : global::Java.Lang.Object {
		/// <summary>
		/// The connection states ConnectionState reports, as raw ints.
		/// </summary>
		[global::Android.Runtime.Register ("STATE_DISCONNECTED")]
		public const int StateDisconnected = (int) 0;

		[global::Android.Runtime.Register ("STATE_CONNECTING")]
		public const int StateConnecting = (int) 1;

		[global::Android.Runtime.Register ("STATE_CONNECTED")]
		public const int StateConnected = (int) 2;

		internal static new IntPtr class_ref {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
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
		/// Buttons come from the manager (KnownButtons, the scan wizard); nothing outside this
		/// assembly creates one.
		/// </summary>
		internal FlicButton (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		/// <summary>
		/// A boxed Java Integer: null while the button has not reported its battery level.
		/// </summary>
		public global::Java.Lang.Integer? BatteryLevel {
			// Metadata.xml XPath method reference: path="/api/package[@name='io.flic.poiclib']/class[@name='FlicButton']/method[@name='getBatteryLevel' and count(parameter)=0]"
			[global::Android.Runtime.Register ("getBatteryLevel", "()Ljava/lang/Integer;", "")]
			get {
				const string __id = "getBatteryLevel.()Ljava/lang/Integer;";
				try {
					var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod (__id, this, null);
					return global::Java.Lang.Object.GetObject<global::Java.Lang.Integer> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
		}

		public string? BdAddr {
			// Metadata.xml XPath method reference: path="/api/package[@name='io.flic.poiclib']/class[@name='FlicButton']/method[@name='getBdAddr' and count(parameter)=0]"
			[global::Android.Runtime.Register ("getBdAddr", "()Ljava/lang/String;", "")]
			get {
				const string __id = "getBdAddr.()Ljava/lang/String;";
				try {
					var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod (__id, this, null);
					return global::Android.Runtime.JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
		}

		/// <summary>
		/// One of the State* constants above, as a raw int.
		/// </summary>
		public int ConnectionState {
			// Metadata.xml XPath method reference: path="/api/package[@name='io.flic.poiclib']/class[@name='FlicButton']/method[@name='getConnectionState' and count(parameter)=0]"
			[global::Android.Runtime.Register ("getConnectionState", "()I", "")]
			get {
				const string __id = "getConnectionState.()I";
				try {
					var __rm = _members.InstanceMethods.InvokeNonvirtualInt32Method (__id, this, null);
					return __rm;
				} finally {
				}
			}
		}

		public string? Name {
			// Metadata.xml XPath method reference: path="/api/package[@name='io.flic.poiclib']/class[@name='FlicButton']/method[@name='getName' and count(parameter)=0]"
			[global::Android.Runtime.Register ("getName", "()Ljava/lang/String;", "")]
			get {
				const string __id = "getName.()Ljava/lang/String;";
				try {
					var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod (__id, this, null);
					return global::Android.Runtime.JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='io.flic.poiclib']/class[@name='FlicButton']/method[@name='connect' and count(parameter)=0]"
		[global::Android.Runtime.Register ("connect", "()V", "")]
		public unsafe void Connect ()
		{
			const string __id = "connect.()V";
			try {
				_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, null);
			} finally {
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='io.flic.poiclib']/class[@name='FlicButton']/method[@name='disconnectOrAbortPendingConnection' and count(parameter)=0]"
		[global::Android.Runtime.Register ("disconnectOrAbortPendingConnection", "()V", "")]
		public unsafe void DisconnectOrAbortPendingConnection ()
		{
			const string __id = "disconnectOrAbortPendingConnection.()V";
			try {
				_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, null);
			} finally {
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='io.flic.poiclib']/class[@name='FlicButton']/method[@name='setEventListener' and count(parameter)=1 and parameter[1][@type='io.flic.poiclib.FlicButtonListener']]"
		[global::Android.Runtime.Register ("setEventListener", "(Lio/flic/poiclib/FlicButtonListener;)V", "")]
		public unsafe void SetEventListener (global::IO.Telrivo.Poiclib.FlicButtonAdapter? listener)
		{
			const string __id = "setEventListener.(Lio/flic/poiclib/FlicButtonListener;)V";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// A null listener is passed to Java as a null reference.
				__args [0] = new JniArgumentValue ((listener == null) ? IntPtr.Zero : ((global::Java.Lang.Object) listener).Handle);
				_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
			} finally {
				global::System.GC.KeepAlive (listener);
			}
		}

		static readonly JniPeerMembers _members = new XAPeerMembers ("io/flic/poiclib/FlicButton", typeof (FlicButton));
	}
}
