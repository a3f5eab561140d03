/*
 * Wraps the Java Flic2Manager class for .NET: every member forwards to a Java method through JNI,
 * which is looked up by name and signature in the shared static _members table. Callers first get
 * the single manager from InitAndGetInstance. They then scan for buttons with StartScan and
 * StopScan, read the paired buttons through Buttons or GetButtonByBdAddr, and unpair them with
 * ForgetButton. Managed arguments cross as raw JNI handles, so each method keeps its managed
 * arguments alive until the Java call returns. Java strings that a method creates are freed in its
 * finally block. Returned Java objects come back as local references, which the wrapping call
 * takes over.
 */
using System;
using System.Collections.Generic;
using Android.Runtime;
using Java.Interop;

namespace IO.Telrivo.Flic2libandroid
{
	// Metadata.xml XPath class reference: path="/api/package[@name='io.telrivo.telrivo2libandroid']/class[@name='Flic2Manager']"
	[global::Android.Runtime.Register ("io/telrivo/telrivo2libandroid/Flic2Manager", DoNotGenerateAcw=true)]
	public sealed class Flic2Manager : global::Java.Lang.Object {

		/// <summary>
		/// The JNI handle of the Java class, read from _members; the new modifier hides the base
		/// member of the same name.
		/// </summary>
		internal static new IntPtr class_ref {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		/// <summary>
		/// Gives the runtime this class's member table, so that base-class JNI calls resolve
		/// against the Java Flic2Manager class.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// This class handle and the managed type below tell the runtime which Java class and which
		/// .NET type this peer stands for; both come from _members.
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
		/// The class is sealed with no public constructor: callers get the instance through
		/// InitAndGetInstance.
		/// </summary>
		internal Flic2Manager (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		/// <summary>
		/// The paired buttons. The list wrapper takes over the local reference.
		/// </summary>
		public global::System.Collections.Generic.IList<global::IO.Telrivo.Flic2libandroid.Flic2Button>? Buttons {
			// Metadata.xml XPath method reference: path="/api/package[@name='io.telrivo.telrivo2libandroid']/class[@name='Flic2Manager']/method[@name='getButtons' and count(parameter)=0]"
			[global::Android.Runtime.Register ("getButtons", "()Ljava/util/List;", "")]
			get {
				// The key joins the Java method name to its JNI descriptor: no parameters, returns
				// a java.util.List.
				const string __id = "getButtons.()Ljava/util/List;";
				try {
					// The call is nonvirtual, so the Java class's own getButtons runs; null stands
					// for the empty argument array.
					var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod (__id, this, null);
					return global::Android.Runtime.JavaList<global::IO.Telrivo.Flic2libandroid.Flic2Button>.FromJniHandle (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='io.telrivo.telrivo2libandroid']/class[@name='Flic2Manager']/method[@name='errorCodeToString' and count(parameter)=1 and parameter[1][@type='int']]"
		[global::Android.Runtime.Register ("errorCodeToString", "(I)Ljava/lang/String;", "")]
		public static unsafe string? ErrorCodeToString (int errorCode)
		{
			// A static call: the int goes into a one-slot argument array on the stack, and the
			// returned Java string becomes a .NET string, with its local reference handed over to
			// that conversion.
			const string __id = "errorCodeToString.(I)Ljava/lang/String;";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (errorCode);
				var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
				return global::Android.Runtime.JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='io.telrivo.telrivo2libandroid']/class[@name='Flic2Manager']/method[@name='forgetButton' and count(parameter)=1 and parameter[1][@type='io.telrivo.telrivo2libandroid.Flic2Button']]"
		[global::Android.Runtime.Register ("forgetButton", "(Lio/telrivo/telrivo2libandroid/Flic2Button;)V", "")]
		public unsafe void ForgetButton (global::IO.Telrivo.Flic2libandroid.Flic2Button? button)
		{
			const string __id = "forgetButton.(Lio/telrivo/telrivo2libandroid/Flic2Button;)V";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// A null button reaches Java as a null reference; otherwise only the raw handle of
				// the button's peer is passed.
				__args [0] = new JniArgumentValue ((button == null) ? IntPtr.Zero : ((global::Java.Lang.Object) button).Handle);
				_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
			} finally {
				// Only the raw handle was passed, so without this the managed button could be
				// collected while Java still uses that handle.
				global::System.GC.KeepAlive (button);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='io.telrivo.telrivo2libandroid']/class[@name='Flic2Manager']/method[@name='getButtonByBdAddr' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[global::Android.Runtime.Register ("getButtonByBdAddr", "(Ljava/lang/String;)Lio/telrivo/telrivo2libandroid/Flic2Button;", "")]
		public unsafe global::IO.Telrivo.Flic2libandroid.Flic2Button? GetButtonByBdAddr (string? bdAddr)
		{
			// Creates a Java string local reference from the managed address; the finally block
			// deletes it whether or not the call throws.
			var bdAddr_jls = global::Android.Runtime.JNIEnv.NewString (bdAddr);
			const string __id = "getButtonByBdAddr.(Ljava/lang/String;)Lio/telrivo/telrivo2libandroid/Flic2Button;";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (bdAddr_jls);
				var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod (__id, this, __args);
				// Finds or creates the managed peer for the returned button and takes over the
				// local reference; a Java null comes back as null.
				return global::Java.Lang.Object.GetObject<global::IO.Telrivo.Flic2libandroid.Flic2Button> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				global::Android.Runtime.JNIEnv.DeleteLocalRef (bdAddr_jls);
			}
		}

		/// <summary>
		/// Static: initialises the library once with the app context and the handler its callbacks
		/// are posted to, and returns the one manager.
		/// </summary>
		// Metadata.xml XPath method reference: path="/api/package[@name='io.telrivo.telrivo2libandroid']/class[@name='Flic2Manager']/method[@name='initAndGetInstance' and count(parameter)=2 and parameter[1][@type='android.content.Context'] and parameter[2][@type='android.os.Handler']]"
		[global::Android.Runtime.Register ("initAndGetInstance", "(Landroid/content/Context;Landroid/os/Handler;)Lio/telrivo/telrivo2libandroid/Flic2Manager;", "")]
		public static unsafe global::IO.Telrivo.Flic2libandroid.Flic2Manager? InitAndGetInstance (global::Android.Content.Context? context, global::Android.OS.Handler? handler)
		{
			const string __id = "initAndGetInstance.(Landroid/content/Context;Landroid/os/Handler;)Lio/telrivo/telrivo2libandroid/Flic2Manager;";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				// Both arguments pass as raw handles, with null as a Java null, and both are kept
				// alive until the static call has returned.
				__args [0] = new JniArgumentValue ((context == null) ? IntPtr.Zero : ((global::Java.Lang.Object) context).Handle);
				__args [1] = new JniArgumentValue ((handler == null) ? IntPtr.Zero : ((global::Java.Lang.Object) handler).Handle);
				var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
				return global::Java.Lang.Object.GetObject<global::IO.Telrivo.Flic2libandroid.Flic2Manager> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				global::System.GC.KeepAlive (context);
				global::System.GC.KeepAlive (handler);
			}
		}

		/// <summary>
		/// The callback is told of each step and, through OnComplete, of the result code (the
		/// Telrivo2ScanCallback constants).
		/// </summary>
		// Metadata.xml XPath method reference: path="/api/package[@name='io.telrivo.telrivo2libandroid']/class[@name='Flic2Manager']/method[@name='startScan' and count(parameter)=1 and parameter[1][@type='io.telrivo.telrivo2libandroid.Telrivo2ScanCallback']]"
		[global::Android.Runtime.Register ("startScan", "(Lio/telrivo/telrivo2libandroid/Telrivo2ScanCallback;)V", "")]
		public unsafe void StartScan (global::IO.Telrivo.Flic2libandroid.IFlic2ScanCallback? callback)
		{
			const string __id = "startScan.(Lio/telrivo/telrivo2libandroid/Telrivo2ScanCallback;)V";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// The cast requires callback to be a Java.Lang.Object subclass as well as an
				// IFlic2ScanCallback; any other implementation throws InvalidCastException here,
				// before Java is called.
				__args [0] = new JniArgumentValue ((callback == null) ? IntPtr.Zero : ((global::Java.Lang.Object) callback).Handle);
				_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
			} finally {
				// Keeps the callback's managed peer reachable until the Java call has taken its
				// handle.
				global::System.GC.KeepAlive (callback);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='io.telrivo.telrivo2libandroid']/class[@name='Flic2Manager']/method[@name='stopScan' and count(parameter)=0]"
		[global::Android.Runtime.Register ("stopScan", "()V", "")]
		public unsafe void StopScan ()
		{
			const string __id = "stopScan.()V";
			try {
				// The method takes no arguments, so null stands for the argument array.
				_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, null);
			} finally {
			}
		}

		/// <summary>
		/// Built once when the type initialises; every method above resolves its Java method
		/// through this table using its __id key, and the class handles also come from it.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("io/telrivo/telrivo2libandroid/Flic2Manager", typeof (Flic2Manager));
	}
}
