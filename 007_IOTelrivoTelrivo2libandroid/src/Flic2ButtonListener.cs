/*
 * Lets .NET code receive button events by subclassing a Java listener class. Each Java callback
 * has four parts here: a cached delegate field, a Get…Handler method named in the Register
 * attribute, a static n_ method that Java invokes, and a public virtual method. Java calls the n_
 * method, which finds the managed listener and button for the incoming handles and calls the
 * virtual, so a subclass override runs. The virtual's own body calls back out to the Java method.
 * The marshal delegates at the top give the native parameter shapes these n_ methods take.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using Android.Runtime;
using Java.Interop;


internal delegate void _JniMarshal_PPL_V(IntPtr jnienv, IntPtr klass, IntPtr p0);

/// <summary>
/// Button plus two ints, the shape of onFailure.
/// </summary>
internal delegate void _JniMarshal_PPLII_V(IntPtr jnienv, IntPtr klass, IntPtr p0, int p1, int p2);

/// <summary>
/// Button plus a long, the shape of onReady.
/// </summary>
internal delegate void _JniMarshal_PPLJ_V(IntPtr jnienv, IntPtr klass, IntPtr p0, long p1);

/// <summary>
/// Button plus a second object reference, shared by onBatteryLevelUpdated and onNameUpdated.
/// </summary>
internal delegate void _JniMarshal_PPLL_V(IntPtr jnienv, IntPtr klass, IntPtr p0, IntPtr p1);

/// <summary>
/// Button, two booleans, a long, then three booleans, in the order of the click callback's Java
/// signature ZZJZZZ.
/// </summary>
internal delegate void _JniMarshal_PPLZZJZZZ_V(IntPtr jnienv, IntPtr klass, IntPtr p0, bool p1, bool p2, long p3, bool p4, bool p5, bool p6);

namespace IO.Telrivo.Flic2libandroid
{
	/// <summary>
	/// The button callbacks. A managed subclass overrides the ones it wants; the Java class keeps
	/// the others. Every callback passes the Flic2Button first.
	/// </summary>
	// Metadata.xml XPath class reference: path="/api/package[@name='io.telrivo.telrivo2libandroid']/class[@name='Flic2ButtonListener']"
	[Register ("io/telrivo/telrivo2libandroid/Flic2ButtonListener", DoNotGenerateAcw=true)]
	public abstract class Flic2ButtonListener : global::Java.Lang.Object {

		// Metadata.xml XPath constructor reference: path="/api/package[@name='io.telrivo.telrivo2libandroid']/class[@name='Flic2ButtonListener']/constructor[@name='Flic2ButtonListener' and count(parameter)=0]"
		[Register (".ctor", "()V", "")]
		public unsafe Flic2ButtonListener () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A set Handle means this object is being built for a Java instance that already
			// exists, so no second one is created.
			if (Handle != IntPtr.Zero)
				return;

			try {
				// GetType() makes Java create the class registered for the managed subclass, so
				// its overrides receive the callbacks.
				JniObjectReference __r = _members.InstanceMethods.StartCreateInstance ("()V", GetType (), null);
				// SetHandle comes between the two steps so FinishCreateInstance gets an object
				// that already holds the new Java instance; TransferLocalRef hands the local
				// reference from StartCreateInstance over to this object.
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance ("()V", this, null);
			} finally {
			}
		}

		/// <summary>
		/// Wraps an existing Java listener.
		/// </summary>
		protected Flic2ButtonListener (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		/// <summary>
		/// Caches the marshalling delegate for onBatteryLevelUpdated; the static field keeps it
		/// reachable for as long as Java may call through it, and it stays null until the handler
		/// is first asked for.
		/// </summary>
		static Delegate? cb_onBatteryLevelUpdated_Lio_telrivo_telrivo2libandroid_Flic2Button_Lio_telrivo_telrivo2libandroid_BatteryLevel_;
#pragma warning disable 0169
		/// <summary>
		/// Named in the third argument of the onBatteryLevelUpdated Register attribute; the runtime
		/// calls it by that name when binding Java's method to managed code, which is why it and
		/// the n_ method have no C# callers and the unused-member warning is turned off around
		/// them.
		/// </summary>
		static Delegate GetOnBatteryLevelUpdated_Lio_telrivo_telrivo2libandroid_Flic2Button_Lio_telrivo_telrivo2libandroid_BatteryLevel_Handler ()
		{
			// Created on the first request; later calls return the same delegate, so every
			// registration shares one instance.
			if (cb_onBatteryLevelUpdated_Lio_telrivo_telrivo2libandroid_Flic2Button_Lio_telrivo_telrivo2libandroid_BatteryLevel_ == null)
				cb_onBatteryLevelUpdated_Lio_telrivo_telrivo2libandroid_Flic2Button_Lio_telrivo_telrivo2libandroid_BatteryLevel_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLL_V) n_OnBatteryLevelUpdated_Lio_telrivo_telrivo2libandroid_Flic2Button_Lio_telrivo_telrivo2libandroid_BatteryLevel_);
			return cb_onBatteryLevelUpdated_Lio_telrivo_telrivo2libandroid_Flic2Button_Lio_telrivo_telrivo2libandroid_BatteryLevel_;
		}

		/// <summary>
		/// Entry point Java calls: native__this is the Java listener, and native_button and
		/// native_level are the arguments as JNI references.
		/// </summary>
		static void n_OnBatteryLevelUpdated_Lio_telrivo_telrivo2libandroid_Flic2Button_Lio_telrivo_telrivo2libandroid_BatteryLevel_ (IntPtr jnienv, IntPtr native__this, IntPtr native_button, IntPtr native_level)
		{
			// DoNotTransfer finds the managed object for the reference without taking ownership of
			// it, since Java still owns it for the length of the call.
			global::IO.Telrivo.Flic2libandroid.Flic2ButtonListener __this = global::Java.Lang.Object.GetObject<global::IO.Telrivo.Flic2libandroid.Flic2ButtonListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// A button with no managed wrapper yet gets one built from this reference through
			// Flic2Button's handle constructor.
			global::IO.Telrivo.Flic2libandroid.Flic2Button button = global::Java.Lang.Object.GetObject<global::IO.Telrivo.Flic2libandroid.Flic2Button> (native_button, JniHandleOwnership.DoNotTransfer)!;
			global::IO.Telrivo.Flic2libandroid.BatteryLevel level = global::Java.Lang.Object.GetObject<global::IO.Telrivo.Flic2libandroid.BatteryLevel> (native_level, JniHandleOwnership.DoNotTransfer)!;
			// A virtual call, so a subclass override runs here.
			__this.OnBatteryLevelUpdated (button, level);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='io.telrivo.telrivo2libandroid']/class[@name='Flic2ButtonListener']/method[@name='onBatteryLevelUpdated' and count(parameter)=2 and parameter[1][@type='io.telrivo.telrivo2libandroid.Flic2Button'] and parameter[2][@type='io.telrivo.telrivo2libandroid.BatteryLevel']]"
		[Register ("onBatteryLevelUpdated", "(Lio/telrivo/telrivo2libandroid/Flic2Button;Lio/telrivo/telrivo2libandroid/BatteryLevel;)V", "GetOnBatteryLevelUpdated_Lio_telrivo_telrivo2libandroid_Flic2Button_Lio_telrivo_telrivo2libandroid_BatteryLevel_Handler")]
		public virtual unsafe void OnBatteryLevelUpdated (global::IO.Telrivo.Flic2libandroid.Flic2Button button, global::IO.Telrivo.Flic2libandroid.BatteryLevel level)
		{
			// Called directly, or as base.OnBatteryLevelUpdated from an override, this forwards to
			// the Java method; Java.Interop makes that call nonvirtual when this object is a
			// subclass, so the Java body runs instead of coming back to the override.
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				// Null arguments go to Java as null references.
				__args [0] = new JniArgumentValue ((button == null) ? IntPtr.Zero : ((global::Java.Lang.Object) button).Handle);
				__args [1] = new JniArgumentValue ((level == null) ? IntPtr.Zero : ((global::Java.Lang.Object) level).Handle);
				_members.InstanceMethods.InvokeVirtualVoidMethod ("onBatteryLevelUpdated.(Lio/telrivo/telrivo2libandroid/Flic2Button;Lio/telrivo/telrivo2libandroid/BatteryLevel;)V", this, __args);
			} finally {
				// Both wrappers stay reachable until the Java call returns, so their handles stay
				// valid during it.
				GC.KeepAlive (button);
				GC.KeepAlive (level);
			}
		}

		/// <summary>
		/// Cache for the click callback's marshalling delegate, with the same lifetime rule as the
		/// battery one.
		/// </summary>
		static Delegate? cb_onButtonSingleOrDoubleClickOrHold_Lio_telrivo_telrivo2libandroid_Flic2Button_ZZJZZZ;
#pragma warning disable 0169
		static Delegate GetOnButtonSingleOrDoubleClickOrHold_Lio_telrivo_telrivo2libandroid_Flic2Button_ZZJZZZHandler ()
		{
			if (cb_onButtonSingleOrDoubleClickOrHold_Lio_telrivo_telrivo2libandroid_Flic2Button_ZZJZZZ == null)
				cb_onButtonSingleOrDoubleClickOrHold_Lio_telrivo_telrivo2libandroid_Flic2Button_ZZJZZZ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLZZJZZZ_V) n_OnButtonSingleOrDoubleClickOrHold_Lio_telrivo_telrivo2libandroid_Flic2Button_ZZJZZZ);
			return cb_onButtonSingleOrDoubleClickOrHold_Lio_telrivo_telrivo2libandroid_Flic2Button_ZZJZZZ;
		}

		/// <summary>
		/// The six values after the button arrive in Java signature order: two booleans, the long
		/// timestamp, then the single, double and hold flags.
		/// </summary>
		static void n_OnButtonSingleOrDoubleClickOrHold_Lio_telrivo_telrivo2libandroid_Flic2Button_ZZJZZZ (IntPtr jnienv, IntPtr native__this, IntPtr native_button, bool wasQueued, bool lastQueued, long timestamp, bool isSingleClick, bool isDoubleClick, bool isHold)
		{
			global::IO.Telrivo.Flic2libandroid.Flic2ButtonListener __this = global::Java.Lang.Object.GetObject<global::IO.Telrivo.Flic2libandroid.Flic2ButtonListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			global::IO.Telrivo.Flic2libandroid.Flic2Button button = global::Java.Lang.Object.GetObject<global::IO.Telrivo.Flic2libandroid.Flic2Button> (native_button, JniHandleOwnership.DoNotTransfer)!;
			// Passed on in the same order; swapping any two booleans would hand the override the
			// wrong flag with no type error.
			__this.OnButtonSingleOrDoubleClickOrHold (button, wasQueued, lastQueued, timestamp, isSingleClick, isDoubleClick, isHold);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='io.telrivo.telrivo2libandroid']/class[@name='Flic2ButtonListener']/method[@name='onButtonSingleOrDoubleClickOrHold' and count(parameter)=7 and parameter[1][@type='io.telrivo.telrivo2libandroid.Flic2Button'] and parameter[2][@type='boolean'] and parameter[3][@type='boolean'] and parameter[4][@type='long'] and parameter[5][@type='boolean'] and parameter[6][@type='boolean'] and parameter[7][@type='boolean']]"
		[Register ("onButtonSingleOrDoubleClickOrHold", "(Lio/telrivo/telrivo2libandroid/Flic2Button;ZZJZZZ)V", "GetOnButtonSingleOrDoubleClickOrHold_Lio_telrivo_telrivo2libandroid_Flic2Button_ZZJZZZHandler")]
		public virtual unsafe void OnButtonSingleOrDoubleClickOrHold (global::IO.Telrivo.Flic2libandroid.Flic2Button button, bool wasQueued, bool lastQueued, long timestamp, bool isSingleClick, bool isDoubleClick, bool isHold)
		{
			try {
				// Seven slots, one per Java parameter: index 0 is the button and indexes 1 to 6
				// follow ZZJZZZ, so index 3 takes the timestamp as the J.
				JniArgumentValue* __args = stackalloc JniArgumentValue [7];
				__args [0] = new JniArgumentValue ((button == null) ? IntPtr.Zero : ((global::Java.Lang.Object) button).Handle);
				__args [1] = new JniArgumentValue (wasQueued);
				__args [2] = new JniArgumentValue (lastQueued);
				__args [3] = new JniArgumentValue (timestamp);
				__args [4] = new JniArgumentValue (isSingleClick);
				__args [5] = new JniArgumentValue (isDoubleClick);
				__args [6] = new JniArgumentValue (isHold);
				_members.InstanceMethods.InvokeVirtualVoidMethod ("onButtonSingleOrDoubleClickOrHold.(Lio/telrivo/telrivo2libandroid/Flic2Button;ZZJZZZ)V", this, __args);
			} finally {
				// Only the button is an object; the other arguments are values copied into the
				// slots, so nothing else needs keeping alive.
				GC.KeepAlive (button);
			}
		}

		/// <summary>
		/// Cache for onConnect; onConnect, onDisconnect and onUnpaired share the button-only
		/// delegate shape.
		/// </summary>
		static Delegate? cb_onConnect_Lio_telrivo_telrivo2libandroid_Flic2Button_;
#pragma warning disable 0169
		static Delegate GetOnConnect_Lio_telrivo_telrivo2libandroid_Flic2Button_Handler ()
		{
			if (cb_onConnect_Lio_telrivo_telrivo2libandroid_Flic2Button_ == null)
				cb_onConnect_Lio_telrivo_telrivo2libandroid_Flic2Button_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_OnConnect_Lio_telrivo_telrivo2libandroid_Flic2Button_);
			return cb_onConnect_Lio_telrivo_telrivo2libandroid_Flic2Button_;
		}

		/// <summary>
		/// Unwraps only the listener and the button, then calls the override.
		/// </summary>
		static void n_OnConnect_Lio_telrivo_telrivo2libandroid_Flic2Button_ (IntPtr jnienv, IntPtr native__this, IntPtr native_button)
		{
			global::IO.Telrivo.Flic2libandroid.Flic2ButtonListener __this = global::Java.Lang.Object.GetObject<global::IO.Telrivo.Flic2libandroid.Flic2ButtonListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			global::IO.Telrivo.Flic2libandroid.Flic2Button button = global::Java.Lang.Object.GetObject<global::IO.Telrivo.Flic2libandroid.Flic2Button> (native_button, JniHandleOwnership.DoNotTransfer)!;
			__this.OnConnect (button);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='io.telrivo.telrivo2libandroid']/class[@name='Flic2ButtonListener']/method[@name='onConnect' and count(parameter)=1 and parameter[1][@type='io.telrivo.telrivo2libandroid.Flic2Button']]"
		[Register ("onConnect", "(Lio/telrivo/telrivo2libandroid/Flic2Button;)V", "GetOnConnect_Lio_telrivo_telrivo2libandroid_Flic2Button_Handler")]
		public virtual unsafe void OnConnect (global::IO.Telrivo.Flic2libandroid.Flic2Button button)
		{
			// Forwards to Java's onConnect, with the same subclass rule as OnBatteryLevelUpdated.
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue ((button == null) ? IntPtr.Zero : ((global::Java.Lang.Object) button).Handle);
				_members.InstanceMethods.InvokeVirtualVoidMethod ("onConnect.(Lio/telrivo/telrivo2libandroid/Flic2Button;)V", this, __args);
			} finally {
				GC.KeepAlive (button);
			}
		}

		static Delegate? cb_onDisconnect_Lio_telrivo_telrivo2libandroid_Flic2Button_;
#pragma warning disable 0169
		static Delegate GetOnDisconnect_Lio_telrivo_telrivo2libandroid_Flic2Button_Handler ()
		{
			if (cb_onDisconnect_Lio_telrivo_telrivo2libandroid_Flic2Button_ == null)
				cb_onDisconnect_Lio_telrivo_telrivo2libandroid_Flic2Button_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_OnDisconnect_Lio_telrivo_telrivo2libandroid_Flic2Button_);
			return cb_onDisconnect_Lio_telrivo_telrivo2libandroid_Flic2Button_;
		}

		static void n_OnDisconnect_Lio_telrivo_telrivo2libandroid_Flic2Button_ (IntPtr jnienv, IntPtr native__this, IntPtr native_button)
		{
			global::IO.Telrivo.Flic2libandroid.Flic2ButtonListener __this = global::Java.Lang.Object.GetObject<global::IO.Telrivo.Flic2libandroid.Flic2ButtonListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			global::IO.Telrivo.Flic2libandroid.Flic2Button button = global::Java.Lang.Object.GetObject<global::IO.Telrivo.Flic2libandroid.Flic2Button> (native_button, JniHandleOwnership.DoNotTransfer)!;
			__this.OnDisconnect (button);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='io.telrivo.telrivo2libandroid']/class[@name='Flic2ButtonListener']/method[@name='onDisconnect' and count(parameter)=1 and parameter[1][@type='io.telrivo.telrivo2libandroid.Flic2Button']]"
		[Register ("onDisconnect", "(Lio/telrivo/telrivo2libandroid/Flic2Button;)V", "GetOnDisconnect_Lio_telrivo_telrivo2libandroid_Flic2Button_Handler")]
		public virtual unsafe void OnDisconnect (global::IO.Telrivo.Flic2libandroid.Flic2Button button)
		{
			// Same pattern as OnConnect, for Java's onDisconnect.
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue ((button == null) ? IntPtr.Zero : ((global::Java.Lang.Object) button).Handle);
				_members.InstanceMethods.InvokeVirtualVoidMethod ("onDisconnect.(Lio/telrivo/telrivo2libandroid/Flic2Button;)V", this, __args);
			} finally {
				GC.KeepAlive (button);
			}
		}

		/// <summary>
		/// Cache for onFailure; its delegate carries the two codes as plain ints.
		/// </summary>
		static Delegate? cb_onFailure_Lio_telrivo_telrivo2libandroid_Flic2Button_II;
#pragma warning disable 0169
		static Delegate GetOnFailure_Lio_telrivo_telrivo2libandroid_Flic2Button_IIHandler ()
		{
			if (cb_onFailure_Lio_telrivo_telrivo2libandroid_Flic2Button_II == null)
				cb_onFailure_Lio_telrivo_telrivo2libandroid_Flic2Button_II = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLII_V) n_OnFailure_Lio_telrivo_telrivo2libandroid_Flic2Button_II);
			return cb_onFailure_Lio_telrivo_telrivo2libandroid_Flic2Button_II;
		}

		static void n_OnFailure_Lio_telrivo_telrivo2libandroid_Flic2Button_II (IntPtr jnienv, IntPtr native__this, IntPtr native_button, int errorCode, int subCode)
		{
			global::IO.Telrivo.Flic2libandroid.Flic2ButtonListener __this = global::Java.Lang.Object.GetObject<global::IO.Telrivo.Flic2libandroid.Flic2ButtonListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			global::IO.Telrivo.Flic2libandroid.Flic2Button button = global::Java.Lang.Object.GetObject<global::IO.Telrivo.Flic2libandroid.Flic2Button> (native_button, JniHandleOwnership.DoNotTransfer)!;
			// errorCode and subCode pass through unchanged; nothing here checks or maps them.
			__this.OnFailure (button, errorCode, subCode);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='io.telrivo.telrivo2libandroid']/class[@name='Flic2ButtonListener']/method[@name='onFailure' and count(parameter)=3 and parameter[1][@type='io.telrivo.telrivo2libandroid.Flic2Button'] and parameter[2][@type='int'] and parameter[3][@type='int']]"
		[Register ("onFailure", "(Lio/telrivo/telrivo2libandroid/Flic2Button;II)V", "GetOnFailure_Lio_telrivo_telrivo2libandroid_Flic2Button_IIHandler")]
		public virtual unsafe void OnFailure (global::IO.Telrivo.Flic2libandroid.Flic2Button button, int errorCode, int subCode)
		{
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [3];
				__args [0] = new JniArgumentValue ((button == null) ? IntPtr.Zero : ((global::Java.Lang.Object) button).Handle);
				// The codes go into slots 1 and 2, in signature order II.
				__args [1] = new JniArgumentValue (errorCode);
				__args [2] = new JniArgumentValue (subCode);
				_members.InstanceMethods.InvokeVirtualVoidMethod ("onFailure.(Lio/telrivo/telrivo2libandroid/Flic2Button;II)V", this, __args);
			} finally {
				GC.KeepAlive (button);
			}
		}

		/// <summary>
		/// Cache for onNameUpdated, which reuses the two-reference shape of the battery callback.
		/// </summary>
		static Delegate? cb_onNameUpdated_Lio_telrivo_telrivo2libandroid_Flic2Button_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetOnNameUpdated_Lio_telrivo_telrivo2libandroid_Flic2Button_Ljava_lang_String_Handler ()
		{
			if (cb_onNameUpdated_Lio_telrivo_telrivo2libandroid_Flic2Button_Ljava_lang_String_ == null)
				cb_onNameUpdated_Lio_telrivo_telrivo2libandroid_Flic2Button_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLL_V) n_OnNameUpdated_Lio_telrivo_telrivo2libandroid_Flic2Button_Ljava_lang_String_);
			return cb_onNameUpdated_Lio_telrivo_telrivo2libandroid_Flic2Button_Ljava_lang_String_;
		}

		static void n_OnNameUpdated_Lio_telrivo_telrivo2libandroid_Flic2Button_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_button, IntPtr native_newName)
		{
			global::IO.Telrivo.Flic2libandroid.Flic2ButtonListener __this = global::Java.Lang.Object.GetObject<global::IO.Telrivo.Flic2libandroid.Flic2ButtonListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			global::IO.Telrivo.Flic2libandroid.Flic2Button button = global::Java.Lang.Object.GetObject<global::IO.Telrivo.Flic2libandroid.Flic2Button> (native_button, JniHandleOwnership.DoNotTransfer)!;
			// The new name arrives as a Java string and is copied into a .NET string;
			// DoNotTransfer leaves the reference with Java, which owns it for the call.
			string newName = JNIEnv.GetString (native_newName, JniHandleOwnership.DoNotTransfer)!;
			__this.OnNameUpdated (button, newName);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='io.telrivo.telrivo2libandroid']/class[@name='Flic2ButtonListener']/method[@name='onNameUpdated' and count(parameter)=2 and parameter[1][@type='io.telrivo.telrivo2libandroid.Flic2Button'] and parameter[2][@type='java.lang.String']]"
		[Register ("onNameUpdated", "(Lio/telrivo/telrivo2libandroid/Flic2Button;Ljava/lang/String;)V", "GetOnNameUpdated_Lio_telrivo_telrivo2libandroid_Flic2Button_Ljava_lang_String_Handler")]
		public virtual unsafe void OnNameUpdated (global::IO.Telrivo.Flic2libandroid.Flic2Button button, string newName)
		{
			// The local Java string is made before the try, so the finally only deletes a
			// reference that was actually created.
			IntPtr native_newName = JNIEnv.NewString (newName);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue ((button == null) ? IntPtr.Zero : ((global::Java.Lang.Object) button).Handle);
				__args [1] = new JniArgumentValue (native_newName);
				_members.InstanceMethods.InvokeVirtualVoidMethod ("onNameUpdated.(Lio/telrivo/telrivo2libandroid/Flic2Button;Ljava/lang/String;)V", this, __args);
			} finally {
				// Frees the local string reference even if the Java call throws, so each call
				// leaves no reference behind in the JNI local reference table.
				JNIEnv.DeleteLocalRef (native_newName);
				GC.KeepAlive (button);
			}
		}

		/// <summary>
		/// Cache for onReady; its delegate takes the button and a long timestamp.
		/// </summary>
		static Delegate? cb_onReady_Lio_telrivo_telrivo2libandroid_Flic2Button_J;
#pragma warning disable 0169
		static Delegate GetOnReady_Lio_telrivo_telrivo2libandroid_Flic2Button_JHandler ()
		{
			if (cb_onReady_Lio_telrivo_telrivo2libandroid_Flic2Button_J == null)
				cb_onReady_Lio_telrivo_telrivo2libandroid_Flic2Button_J = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLJ_V) n_OnReady_Lio_telrivo_telrivo2libandroid_Flic2Button_J);
			return cb_onReady_Lio_telrivo_telrivo2libandroid_Flic2Button_J;
		}

		static void n_OnReady_Lio_telrivo_telrivo2libandroid_Flic2Button_J (IntPtr jnienv, IntPtr native__this, IntPtr native_button, long timestamp)
		{
			global::IO.Telrivo.Flic2libandroid.Flic2ButtonListener __this = global::Java.Lang.Object.GetObject<global::IO.Telrivo.Flic2libandroid.Flic2ButtonListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			global::IO.Telrivo.Flic2libandroid.Flic2Button button = global::Java.Lang.Object.GetObject<global::IO.Telrivo.Flic2libandroid.Flic2Button> (native_button, JniHandleOwnership.DoNotTransfer)!;
			// The timestamp is passed on as received.
			__this.OnReady (button, timestamp);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='io.telrivo.telrivo2libandroid']/class[@name='Flic2ButtonListener']/method[@name='onReady' and count(parameter)=2 and parameter[1][@type='io.telrivo.telrivo2libandroid.Flic2Button'] and parameter[2][@type='long']]"
		[Register ("onReady", "(Lio/telrivo/telrivo2libandroid/Flic2Button;J)V", "GetOnReady_Lio_telrivo_telrivo2libandroid_Flic2Button_JHandler")]
		public virtual unsafe void OnReady (global::IO.Telrivo.Flic2libandroid.Flic2Button button, long timestamp)
		{
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue ((button == null) ? IntPtr.Zero : ((global::Java.Lang.Object) button).Handle);
				// The timestamp is the J in the signature and goes in slot 1.
				__args [1] = new JniArgumentValue (timestamp);
				_members.InstanceMethods.InvokeVirtualVoidMethod ("onReady.(Lio/telrivo/telrivo2libandroid/Flic2Button;J)V", this, __args);
			} finally {
				GC.KeepAlive (button);
			}
		}

		/// <summary>
		/// Cache for onUnpaired, another button-only callback.
		/// </summary>
		static Delegate? cb_onUnpaired_Lio_telrivo_telrivo2libandroid_Flic2Button_;
#pragma warning disable 0169
		static Delegate GetOnUnpaired_Lio_telrivo_telrivo2libandroid_Flic2Button_Handler ()
		{
			if (cb_onUnpaired_Lio_telrivo_telrivo2libandroid_Flic2Button_ == null)
				cb_onUnpaired_Lio_telrivo_telrivo2libandroid_Flic2Button_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_OnUnpaired_Lio_telrivo_telrivo2libandroid_Flic2Button_);
			return cb_onUnpaired_Lio_telrivo_telrivo2libandroid_Flic2Button_;
		}

		static void n_OnUnpaired_Lio_telrivo_telrivo2libandroid_Flic2Button_ (IntPtr jnienv, IntPtr native__this, IntPtr native_button)
		{
			global::IO.Telrivo.Flic2libandroid.Flic2ButtonListener __this = global::Java.Lang.Object.GetObject<global::IO.Telrivo.Flic2libandroid.Flic2ButtonListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			global::IO.Telrivo.Flic2libandroid.Flic2Button button = global::Java.Lang.Object.GetObject<global::IO.Telrivo.Flic2libandroid.Flic2Button> (native_button, JniHandleOwnership.DoNotTransfer)!;
			__this.OnUnpaired (button);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='io.telrivo.telrivo2libandroid']/class[@name='Flic2ButtonListener']/method[@name='onUnpaired' and count(parameter)=1 and parameter[1][@type='io.telrivo.telrivo2libandroid.Flic2Button']]"
		[Register ("onUnpaired", "(Lio/telrivo/telrivo2libandroid/Flic2Button;)V", "GetOnUnpaired_Lio_telrivo_telrivo2libandroid_Flic2Button_Handler")]
		public virtual unsafe void OnUnpaired (global::IO.Telrivo.Flic2libandroid.Flic2Button button)
		{
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue ((button == null) ? IntPtr.Zero : ((global::Java.Lang.Object) button).Handle);
				_members.InstanceMethods.InvokeVirtualVoidMethod ("onUnpaired.(Lio/telrivo/telrivo2libandroid/Flic2Button;)V", this, __args);
			} finally {
				GC.KeepAlive (button);
			}
		}

		/// <summary>
		/// Hides the base class_ref with the JNI handle of the listener's Java class.
		/// </summary>
		internal static new IntPtr class_ref {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		[DebuggerBrowsable (DebuggerBrowsableState.Never)]
		[EditorBrowsable (EditorBrowsableState.Never)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			// Lets the base Java.Lang.Object use this class's method table, the same one every
			// Invoke call above looks up through.
			get { return _members; }
		}

		[DebuggerBrowsable (DebuggerBrowsableState.Never)]
		[EditorBrowsable (EditorBrowsableState.Never)]
		protected override IntPtr ThresholdClass {
			// Reports the Java class and managed type this class maps, both taken from _members.
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		[DebuggerBrowsable (DebuggerBrowsableState.Never)]
		[EditorBrowsable (EditorBrowsableState.Never)]
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Built once at type load; the Java class name must match the Register attribute on the
		/// class, and both the constructor's StartCreateInstance and every callback forward use it.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("io/telrivo/telrivo2libandroid/Flic2ButtonListener", typeof (Flic2ButtonListener));
	}
}
