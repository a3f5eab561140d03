/*
 * Wraps a Java scan-wizard class so that C# code can call it and can receive its callbacks.
 * Outgoing calls such as Cancel and Start pack managed arguments into stack-allocated
 * JniArgumentValue slots and invoke the Java method by name and signature through the static
 * _members table. Incoming calls from Java enter through static n_ methods. The Register
 * attributes name the Get…Handler factories that build delegates for these methods, and each n_
 * method resolves the managed peer and calls the matching virtual method. The nested abstract
 * Callback follows the same two-way pattern for the events a scan reports, CallbackInvoker gives
 * it a concrete wrapper type, and ErrorCode mirrors Java integer constants.
 */
using Android.Runtime;
using Java.Interop;
using System;
using System.ComponentModel;
using System.Diagnostics;

namespace IO.Telrivo.Poiclib {
	// Metadata.xml XPath class reference: path="/api/package[@name='io.flic.poiclib']/class[@name='FlicScanWizard']"
	[Register ("io/flic/poiclib/FlicScanWizard", DoNotGenerateAcw=true)]
	public class FlicScanWizard : global::Java.Lang.Object {
		// Metadata.xml XPath class reference: path="/api/package[@name='io.flic.poiclib']/class[@name='FlicScanWizard']/method[@name='cancel' and count(parameter)=0]"
		[Register ("cancel", "()V", "GetCancelHandler")]
		public virtual unsafe void Cancel ()
		{
			try {
				// Passes null for the argument pointer because cancel takes no parameters; the
				// string key "name.signature" must match the Java method exactly, or the method
				// lookup fails at call time.
				_members.InstanceMethods.InvokeVirtualVoidMethod ("cancel.()V", this, null);
			} finally {
			}
		}

		// Metadata.xml XPath class reference: path="/api/package[@name='io.flic.poiclib']/class[@name='FlicScanWizard']/method[@name='start' and count(parameter)=1 and parameter[1][@type='io.flic.poiclib.FlicScanWizard.Callback']]"
		[Register ("start", "(Lio/flic/poiclib/FlicScanWizard$Callback;)V", "GetStart_Lio_flic_poiclib_FlicScanWizard_Callback_Handler")]
		public virtual unsafe void Start (global::IO.Telrivo.Poiclib.FlicScanWizard.Callback? callback)
		{
			try {
				 // One slot per Java parameter; stackalloc memory lives only until this method
				 // returns, which is long enough because the Java call is synchronous.
				 JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// A null callback becomes a null JNI reference (IntPtr.Zero); otherwise the raw
				// Handle of the Java object that the managed Callback wraps is passed.
				__args [0] = new JniArgumentValue ((callback == null) ? IntPtr.Zero : ((global::Java.Lang.Object) callback).Handle);
				_members.InstanceMethods.InvokeVirtualVoidMethod ("start.(Lio/flic/poiclib/FlicScanWizard$Callback;)V", this, __args);
			} finally {
				// Only the raw handle crossed into Java, so the managed wrapper must stay
				// reachable until the call returns; without KeepAlive the collector could finalize
				// it mid-call and release the reference Java is using.
				GC.KeepAlive (callback);
			}
		}

		// Metadata.xml XPath class reference: path="/api/package[@name='io.flic.poiclib']/class[@name='FlicScanWizard']/method[@name='start' and count(parameter)=2 and parameter[1][@type='io.flic.poiclib.FlicScanWizard.Callback'] and parameter[2][@type='io.flic.poiclib.FlicButtonListener']]"
		[Register ("start", "(Lio/flic/poiclib/FlicScanWizard$Callback;Lio/flic/poiclib/FlicButtonListener;)V", "GetStart_Lio_flic_poiclib_FlicScanWizard_Callback_Lio_flic_poiclib_FlicButtonListener_Handler")]
		public virtual unsafe void Start (global::IO.Telrivo.Poiclib.FlicScanWizard.Callback? callback, global::IO.Telrivo.Poiclib.FlicButtonAdapter? buttonListener)
		{
			try {
				 // Two slots, in the same order as the parameters in the Java signature string
				 // below: callback first, then the listener.
				 JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue ((callback == null) ? IntPtr.Zero : ((global::Java.Lang.Object) callback).Handle);
				// Same null-to-IntPtr.Zero mapping as the callback; either argument may be null
				// independently.
				__args [1] = new JniArgumentValue ((buttonListener == null) ? IntPtr.Zero : ((global::Java.Lang.Object) buttonListener).Handle);
				_members.InstanceMethods.InvokeVirtualVoidMethod ("start.(Lio/flic/poiclib/FlicScanWizard$Callback;Lio/flic/poiclib/FlicButtonListener;)V", this, __args);
			} finally {
				// Both wrappers are kept alive for the same reason as in the one-argument Start,
				// because Java holds only their handles during the call.
				GC.KeepAlive (callback);
				GC.KeepAlive (buttonListener);
			}
		}

		/// <summary>
		/// Caches the delegate for cancel so it is built once per process and then reused for every
		/// registration.
		/// </summary>
		static Delegate? cb_cancel;
#pragma warning disable 0169
		static Delegate GetCancelHandler ()
		{
			// There is no lock, so concurrent first calls may each build a delegate and the last
			// assignment wins; any of them works because they all wrap the same static method.
			if (cb_cancel == null)
				cb_cancel = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_Cancel);
			return cb_cancel;
		}

		/// <summary>
		/// Entry point when Java calls cancel on an object that has a managed peer; it then
		/// dispatches to the virtual Cancel, so a managed override runs.
		/// </summary>
		static void n_Cancel (IntPtr jnienv, IntPtr native__this)
		{
			// DoNotTransfer leaves the JNI reference owned by the caller; the ! asserts that a
			// peer exists for this handle.
			global::IO.Telrivo.Poiclib.FlicScanWizard __this = global::Java.Lang.Object.GetObject<global::IO.Telrivo.Poiclib.FlicScanWizard> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			__this.Cancel ();
		}

		static Delegate? cb_start_Lio_flic_poiclib_FlicScanWizard_Callback_;
		static Delegate GetStart_Lio_flic_poiclib_FlicScanWizard_Callback_Handler ()
		{
			// Same lazy cache as for cancel, keyed to the one-argument start overload.
			if (cb_start_Lio_flic_poiclib_FlicScanWizard_Callback_ == null)
				cb_start_Lio_flic_poiclib_FlicScanWizard_Callback_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_Start_Lio_flic_poiclib_FlicScanWizard_Callback_);
			return cb_start_Lio_flic_poiclib_FlicScanWizard_Callback_;
		}

		/// <summary>
		/// Handles Java calls to the one-argument start; the callback is resolved without a null
		/// assertion, so a null Java argument reaches Start as null.
		/// </summary>
		static void n_Start_Lio_flic_poiclib_FlicScanWizard_Callback_ (IntPtr jnienv, IntPtr native__this, IntPtr native__callback)
		{
			global::IO.Telrivo.Poiclib.FlicScanWizard __this = global::Java.Lang.Object.GetObject<global::IO.Telrivo.Poiclib.FlicScanWizard> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			global::IO.Telrivo.Poiclib.FlicScanWizard.Callback? callback = global::Java.Lang.Object.GetObject<global::IO.Telrivo.Poiclib.FlicScanWizard.Callback> (native__callback, JniHandleOwnership.DoNotTransfer);
			__this.Start (callback);
		}

		static Delegate? cb_start_Lio_flic_poiclib_FlicScanWizard_Callback_Lio_flic_poiclib_FlicButtonListener_;
		static Delegate GetStart_Lio_flic_poiclib_FlicScanWizard_Callback_Lio_flic_poiclib_FlicButtonListener_Handler ()
		{
			// Lazy cache for the two-argument start overload, using the three-pointer marshal
			// delegate type that matches its two object parameters.
			if (cb_start_Lio_flic_poiclib_FlicScanWizard_Callback_Lio_flic_poiclib_FlicButtonListener_ == null)
				cb_start_Lio_flic_poiclib_FlicScanWizard_Callback_Lio_flic_poiclib_FlicButtonListener_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLL_V) n_Start_Lio_flic_poiclib_FlicScanWizard_Callback_Lio_flic_poiclib_FlicButtonListener_);
			return cb_start_Lio_flic_poiclib_FlicScanWizard_Callback_Lio_flic_poiclib_FlicButtonListener_;
		}

		/// <summary>
		/// Resolves both object arguments independently; either may come through as null, because
		/// neither GetObject call is followed by !.
		/// </summary>
		static void n_Start_Lio_flic_poiclib_FlicScanWizard_Callback_Lio_flic_poiclib_FlicButtonListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native__callback, IntPtr native_buttonListener)
		{
			global::IO.Telrivo.Poiclib.FlicScanWizard __this = global::Java.Lang.Object.GetObject<global::IO.Telrivo.Poiclib.FlicScanWizard> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			global::IO.Telrivo.Poiclib.FlicScanWizard.Callback? callback = global::Java.Lang.Object.GetObject<global::IO.Telrivo.Poiclib.FlicScanWizard.Callback> (native__callback, JniHandleOwnership.DoNotTransfer);
			global::IO.Telrivo.Poiclib.FlicButtonAdapter? buttonListener = global::Java.Lang.Object.GetObject<global::IO.Telrivo.Poiclib.FlicButtonAdapter> (native_buttonListener, JniHandleOwnership.DoNotTransfer);
			__this.Start (callback, buttonListener);
		}

#pragma warning restore 0169

		/// <summary>
		/// JNI class handle for the Java class, read through _members, so it reflects the same
		/// class lookup as all member invocations.
		/// </summary>
		internal static new IntPtr class_ref {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		/// <summary>
		/// Hands the runtime this type's own member table, so method lookups resolve against this
		/// Java class and not a base class.
		/// </summary>
		[DebuggerBrowsable (DebuggerBrowsableState.Never)]
		[EditorBrowsable (EditorBrowsableState.Never)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		[DebuggerBrowsable (DebuggerBrowsableState.Never)]
		[EditorBrowsable (EditorBrowsableState.Never)]
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		[DebuggerBrowsable (DebuggerBrowsableState.Never)]
		[EditorBrowsable (EditorBrowsableState.Never)]
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Used to wrap an existing Java object; transfer states whether the new wrapper takes over
		/// the given JNI reference or leaves it with the caller.
		/// </summary>
		protected FlicScanWizard (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		/// <summary>
		/// Static and shared by every instance: it pairs the Java class name with the managed type,
		/// and every invocation and class_ref above depends on it.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("io/flic/poiclib/FlicScanWizard", typeof (FlicScanWizard));

		// Metadata.xml XPath class reference: path="/api/package[@name='io.flic.poiclib']/class[@name='FlicScanWizard.Callback']"
		[Register ("io/flic/poiclib/FlicScanWizard$Callback", DoNotGenerateAcw=true)]
		public abstract class Callback : global::Java.Lang.Object {

			/// <summary>
			/// Each Callback event below follows the same pattern: a cached delegate, a Get…Handler
			/// factory named in the Register attribute, and an n_ method that converts JNI
			/// arguments and calls the virtual method.
			/// </summary>
			static Delegate? cb_onBLEConnected_Lio_flic_poiclib_FlicScanWizard_Ljava_lang_String_;
#pragma warning disable 0169
			static Delegate GetOnBLEConnected_Lio_flic_poiclib_FlicScanWizard_Ljava_lang_String_Handler ()
			{
				if (cb_onBLEConnected_Lio_flic_poiclib_FlicScanWizard_Ljava_lang_String_ == null)
					cb_onBLEConnected_Lio_flic_poiclib_FlicScanWizard_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLL_V) n_OnBLEConnected_Lio_flic_poiclib_FlicScanWizard_Ljava_lang_String_);
				return cb_onBLEConnected_Lio_flic_poiclib_FlicScanWizard_Ljava_lang_String_;
			}

			/// <summary>
			/// Java strings arrive as JNI references, and JNIEnv.GetString copies the text into a
			/// managed string; with DoNotTransfer the caller keeps ownership of the Java string
			/// reference.
			/// </summary>
			static void n_OnBLEConnected_Lio_flic_poiclib_FlicScanWizard_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_wizard, IntPtr native_bdAddr)
			{
				global::IO.Telrivo.Poiclib.FlicScanWizard.Callback __this = global::Java.Lang.Object.GetObject<global::IO.Telrivo.Poiclib.FlicScanWizard.Callback> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
				global::IO.Telrivo.Poiclib.FlicScanWizard wizard = global::Java.Lang.Object.GetObject<global::IO.Telrivo.Poiclib.FlicScanWizard> (native_wizard, JniHandleOwnership.DoNotTransfer)!;
				// The ! asserts a non-null address, so the overridden OnBLEConnected receives a
				// string and not null.
				string bdAddr = JNIEnv.GetString (native_bdAddr, JniHandleOwnership.DoNotTransfer)!;
				__this.OnBLEConnected (wizard, bdAddr);
			}

			static Delegate? cb_onCompleted_Lio_flic_poiclib_FlicScanWizard_Lio_flic_poiclib_FlicButton_;
			static Delegate GetOnCompleted_Lio_flic_poiclib_FlicScanWizard_Lio_flic_poiclib_FlicButton_Handler ()
			{
				if (cb_onCompleted_Lio_flic_poiclib_FlicScanWizard_Lio_flic_poiclib_FlicButton_ == null)
					cb_onCompleted_Lio_flic_poiclib_FlicScanWizard_Lio_flic_poiclib_FlicButton_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLL_V) n_OnCompleted_Lio_flic_poiclib_FlicScanWizard_Lio_flic_poiclib_FlicButton_);
				return cb_onCompleted_Lio_flic_poiclib_FlicScanWizard_Lio_flic_poiclib_FlicButton_;
			}

			/// <summary>
			/// Both the wizard and the button are asserted non-null before dispatch, so overrides
			/// of OnCompleted are written against non-null arguments.
			/// </summary>
			static void n_OnCompleted_Lio_flic_poiclib_FlicScanWizard_Lio_flic_poiclib_FlicButton_ (IntPtr jnienv, IntPtr native__this, IntPtr native_wizard, IntPtr native_button)
			{
				global::IO.Telrivo.Poiclib.FlicScanWizard.Callback __this = global::Java.Lang.Object.GetObject<global::IO.Telrivo.Poiclib.FlicScanWizard.Callback> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
				global::IO.Telrivo.Poiclib.FlicScanWizard wizard = global::Java.Lang.Object.GetObject<global::IO.Telrivo.Poiclib.FlicScanWizard> (native_wizard, JniHandleOwnership.DoNotTransfer)!;
				global::IO.Telrivo.Poiclib.FlicButton button = global::Java.Lang.Object.GetObject<global::IO.Telrivo.Poiclib.FlicButton> (native_button, JniHandleOwnership.DoNotTransfer)!;
				__this.OnCompleted (wizard, button);
			}

			static Delegate? cb_onDiscovered_Lio_flic_poiclib_FlicScanWizard_Ljava_lang_String_IZI;
			static Delegate GetOnDiscovered_Lio_flic_poiclib_FlicScanWizard_Ljava_lang_String_IZIHandler ()
			{
				if (cb_onDiscovered_Lio_flic_poiclib_FlicScanWizard_Ljava_lang_String_IZI == null)
					cb_onDiscovered_Lio_flic_poiclib_FlicScanWizard_Ljava_lang_String_IZI = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLLIZI_V) n_OnDiscovered_Lio_flic_poiclib_FlicScanWizard_Ljava_lang_String_IZI);
				return cb_onDiscovered_Lio_flic_poiclib_FlicScanWizard_Ljava_lang_String_IZI;
			}

			/// <summary>
			/// The primitive int and bool parameters arrive already as C# values and are passed on
			/// without conversion; only the wizard and the address need lookup.
			/// </summary>
			static void n_OnDiscovered_Lio_flic_poiclib_FlicScanWizard_Ljava_lang_String_IZI (IntPtr jnienv, IntPtr native__this, IntPtr native_wizard, IntPtr native_bdAddr, int rssi, bool isPrivateMode, int revision)
			{
				global::IO.Telrivo.Poiclib.FlicScanWizard.Callback __this = global::Java.Lang.Object.GetObject<global::IO.Telrivo.Poiclib.FlicScanWizard.Callback> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
				global::IO.Telrivo.Poiclib.FlicScanWizard wizard = global::Java.Lang.Object.GetObject<global::IO.Telrivo.Poiclib.FlicScanWizard> (native_wizard, JniHandleOwnership.DoNotTransfer)!;
				string bdAddr = JNIEnv.GetString (native_bdAddr, JniHandleOwnership.DoNotTransfer)!;
				__this.OnDiscovered (wizard, bdAddr, rssi, isPrivateMode, revision);
			}

			static Delegate? cb_onFailed_Lio_flic_poiclib_FlicScanWizard_I;
			static Delegate GetOnFailed_Lio_flic_poiclib_FlicScanWizard_IHandler ()
			{
				if (cb_onFailed_Lio_flic_poiclib_FlicScanWizard_I == null)
					cb_onFailed_Lio_flic_poiclib_FlicScanWizard_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLI_V) n_OnFailed_Lio_flic_poiclib_FlicScanWizard_I);
				return cb_onFailed_Lio_flic_poiclib_FlicScanWizard_I;
			}

			/// <summary>
			/// The error code is passed through as a raw int; it is not converted to ErrorCode, so
			/// an override compares it against the ErrorCode constants itself.
			/// </summary>
			static void n_OnFailed_Lio_flic_poiclib_FlicScanWizard_I (IntPtr jnienv, IntPtr native__this, IntPtr native_wizard, int flicScanWizardErrorCode)
			{
				global::IO.Telrivo.Poiclib.FlicScanWizard.Callback __this = global::Java.Lang.Object.GetObject<global::IO.Telrivo.Poiclib.FlicScanWizard.Callback> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
				global::IO.Telrivo.Poiclib.FlicScanWizard wizard = global::Java.Lang.Object.GetObject<global::IO.Telrivo.Poiclib.FlicScanWizard> (native_wizard, JniHandleOwnership.DoNotTransfer)!;
				__this.OnFailed (wizard, flicScanWizardErrorCode);
			}

			static Delegate? cb_shouldIgnoreOrAcceptButton_Lio_flic_poiclib_FlicScanWizard_Ljava_lang_String_Ljava_lang_Runnable_;
			static Delegate GetShouldIgnoreOrAcceptButton_Lio_flic_poiclib_FlicScanWizard_Ljava_lang_String_Ljava_lang_Runnable_Handler ()
			{
				if (cb_shouldIgnoreOrAcceptButton_Lio_flic_poiclib_FlicScanWizard_Ljava_lang_String_Ljava_lang_Runnable_ == null)
					cb_shouldIgnoreOrAcceptButton_Lio_flic_poiclib_FlicScanWizard_Ljava_lang_String_Ljava_lang_Runnable_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLLL_V) n_ShouldIgnoreOrAcceptButton_Lio_flic_poiclib_FlicScanWizard_Ljava_lang_String_Ljava_lang_Runnable_);
				return cb_shouldIgnoreOrAcceptButton_Lio_flic_poiclib_FlicScanWizard_Ljava_lang_String_Ljava_lang_Runnable_;
			}

			/// <summary>
			/// Only acceptCallback is resolved without a null assertion, so overrides must allow a
			/// null IRunnable while the wizard and address are asserted present.
			/// </summary>
			static void n_ShouldIgnoreOrAcceptButton_Lio_flic_poiclib_FlicScanWizard_Ljava_lang_String_Ljava_lang_Runnable_ (IntPtr jnienv, IntPtr native__this, IntPtr native_wizard, IntPtr native_bdAddr, IntPtr native_acceptCallback)
			{
				global::IO.Telrivo.Poiclib.FlicScanWizard.Callback __this = global::Java.Lang.Object.GetObject<global::IO.Telrivo.Poiclib.FlicScanWizard.Callback> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
				global::IO.Telrivo.Poiclib.FlicScanWizard wizard = global::Java.Lang.Object.GetObject<global::IO.Telrivo.Poiclib.FlicScanWizard> (native_wizard, JniHandleOwnership.DoNotTransfer)!;
				string bdAddr = JNIEnv.GetString (native_bdAddr, JniHandleOwnership.DoNotTransfer)!;
				// The runnable is wrapped as Java.Lang.IRunnable, so calling Run on it from C#
				// calls back into the Java object that Java supplied.
				global::Java.Lang.IRunnable? acceptCallback = global::Java.Lang.Object.GetObject<global::Java.Lang.IRunnable> (native_acceptCallback, JniHandleOwnership.DoNotTransfer);
				__this.ShouldIgnoreOrAcceptButton (wizard, bdAddr, acceptCallback);
			}

#pragma warning restore 0169

			// Metadata.xml XPath constructor reference: path="/api/package[@name='io.flic.poiclib']/class[@name='FlicScanWizard.Callback']/constructor[@name='FlicScanWizard.Callback' and count(parameter)=0]"
			[Register (".ctor", "()V", "")]
			public unsafe Callback () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
			{
				// Handle is already set when Java created the object first and this managed
				// constructor runs for that existing instance; returning here avoids creating a
				// second Java object.
				if (Handle != IntPtr.Zero)
					return;

				try {
					// GetType() rather than typeof(Callback) makes a managed subclass instantiate
					// the Java class registered for that subclass, which is how its overrides get
					// routed back to C#.
					JniObjectReference o = _members.InstanceMethods.StartCreateInstance ("()V", GetType (), null);
					// The handle is stored before FinishCreateInstance runs the Java constructor,
					// so any callback made during construction can already find this peer.
					SetHandle (o.Handle, JniHandleOwnership.TransferLocalRef);
					_members.InstanceMethods.FinishCreateInstance ("()V", this, null);
				} finally {
				}
			}

			// Metadata.xml XPath method reference: path="/api/package[@name='io.flic.poiclib']/class[@name='FlicScanWizard.Callback']/method[@name='onBLEConnected' and count(parameter)=2 and parameter[1][@type='io.flic.poiclib.FlicScanWizard'] and parameter[2][@type='java.lang.String']]"
			[Register ("onBLEConnected", "(Lio/flic/poiclib/FlicScanWizard;Ljava/lang/String;)V", "GetOnBLEConnected_Lio_flic_poiclib_FlicScanWizard_Ljava_lang_String_Handler")]
			public virtual unsafe void OnBLEConnected (global::IO.Telrivo.Poiclib.FlicScanWizard wizard, string bdAddr)
			{
				// NewString creates a JNI local reference for the address; local reference slots
				// are limited, so the finally block deletes it.
				IntPtr native_bdAddr = JNIEnv.NewString (bdAddr);
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [2];
					// From here on, each Callback method calls Java directly, mapping a null
					// wizard to IntPtr.Zero just as Start does for its arguments.
					__args [0] = new JniArgumentValue ((wizard == null) ? IntPtr.Zero : ((global::Java.Lang.Object) wizard).Handle);
					__args [1] = new JniArgumentValue (native_bdAddr);
					_members.InstanceMethods.InvokeVirtualVoidMethod ("onBLEConnected.(Lio/flic/poiclib/FlicScanWizard;Ljava/lang/String;)V", this, __args);
				} finally {
					// The local string reference is deleted even if the Java call throws, and the
					// wizard is kept alive until after the call.
					JNIEnv.DeleteLocalRef (native_bdAddr);
					GC.KeepAlive (wizard);
				}
			}

			// Metadata.xml XPath method reference: path="/api/package[@name='io.flic.poiclib']/class[@name='FlicScanWizard.Callback']/method[@name='onCompleted' and count(parameter)=2 and parameter[1][@type='io.flic.poiclib.FlicScanWizard'] and parameter[2][@type='io.flic.poiclib.FlicButton']]"
			[Register ("onCompleted", "(Lio/flic/poiclib/FlicScanWizard;Lio/flic/poiclib/FlicButton;)V", "GetOnCompleted_Lio_flic_poiclib_FlicScanWizard_Lio_flic_poiclib_FlicButton_Handler")]
			public virtual unsafe void OnCompleted (global::IO.Telrivo.Poiclib.FlicScanWizard wizard, global::IO.Telrivo.Poiclib.FlicButton button)
			{
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [2];
					__args [0] = new JniArgumentValue ((wizard == null) ? IntPtr.Zero : ((global::Java.Lang.Object) wizard).Handle);
					__args [1] = new JniArgumentValue ((button == null) ? IntPtr.Zero : ((global::Java.Lang.Object) button).Handle);
					// Dispatches onCompleted virtually, so when Java has overridden it, the Java
					// override runs instead of returning to this C# method.
					_members.InstanceMethods.InvokeVirtualVoidMethod ("onCompleted.(Lio/flic/poiclib/FlicScanWizard;Lio/flic/poiclib/FlicButton;)V", this, __args);
				} finally {
					GC.KeepAlive (wizard);
					GC.KeepAlive (button);
				}
			}

			// Metadata.xml XPath method reference: path="/api/package[@name='io.flic.poiclib']/class[@name='FlicScanWizard.Callback']/method[@name='onDiscovered' and count(parameter)=5 and parameter[1][@type='io.flic.poiclib.FlicScanWizard'] and parameter[2][@type='java.lang.String'] and parameter[3][@type='int'] and parameter[4][@type='boolean'] and parameter[5][@type='int']]"
			[Register ("onDiscovered", "(Lio/flic/poiclib/FlicScanWizard;Ljava/lang/String;IZI)V", "GetOnDiscovered_Lio_flic_poiclib_FlicScanWizard_Ljava_lang_String_IZIHandler")]
			public virtual unsafe void OnDiscovered (global::IO.Telrivo.Poiclib.FlicScanWizard wizard, string bdAddr, int rssi, bool isPrivateMode, int revision)
			{
				IntPtr native_bdAddr = JNIEnv.NewString (bdAddr);
				try {
					// Five slots match the IZI tail of the signature: the object, the string, then
					// int, boolean and int, in order.
					JniArgumentValue* __args = stackalloc JniArgumentValue [5];
					__args [0] = new JniArgumentValue ((wizard == null) ? IntPtr.Zero : ((global::Java.Lang.Object) wizard).Handle);
					__args [1] = new JniArgumentValue (native_bdAddr);
					// JniArgumentValue takes the int and bool values directly; no local reference
					// is created, so only the address string needs cleanup.
					__args [2] = new JniArgumentValue (rssi);
					__args [3] = new JniArgumentValue (isPrivateMode);
					__args [4] = new JniArgumentValue (revision);
					_members.InstanceMethods.InvokeVirtualVoidMethod ("onDiscovered.(Lio/flic/poiclib/FlicScanWizard;Ljava/lang/String;IZI)V", this, __args);
				} finally {
					JNIEnv.DeleteLocalRef (native_bdAddr);
					GC.KeepAlive (wizard);
				}
			}

			// Metadata.xml XPath method reference: path="/api/package[@name='io.flic.poiclib']/class[@name='FlicScanWizard.Callback']/method[@name='onFailed' and count(parameter)=2 and parameter[1][@type='io.flic.poiclib.FlicScanWizard'] and parameter[2][@type='int']]"
			[Register ("onFailed", "(Lio/flic/poiclib/FlicScanWizard;I)V", "GetOnFailed_Lio_flic_poiclib_FlicScanWizard_IHandler")]
			public virtual unsafe void OnFailed (global::IO.Telrivo.Poiclib.FlicScanWizard wizard, int flicScanWizardErrorCode)
			{
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [2];
					__args [0] = new JniArgumentValue ((wizard == null) ? IntPtr.Zero : ((global::Java.Lang.Object) wizard).Handle);
					__args [1] = new JniArgumentValue (flicScanWizardErrorCode);
					// No string or extra object is involved, so the finally block only has to keep
					// the wizard alive.
					_members.InstanceMethods.InvokeVirtualVoidMethod ("onFailed.(Lio/flic/poiclib/FlicScanWizard;I)V", this, __args);
				} finally {
					GC.KeepAlive (wizard);
				}
			}

			// Metadata.xml XPath method reference: path="/api/package[@name='io.flic.poiclib']/class[@name='FlicScanWizard.Callback']/method[@name='shouldIgnoreOrAcceptButton' and count(parameter)=3 and parameter[1][@type='io.flic.poiclib.FlicScanWizard'] and parameter[2][@type='java.lang.String'] and parameter[3][@type='java.lang.Runnable']]"
			[Register ("shouldIgnoreOrAcceptButton", "(Lio/flic/poiclib/FlicScanWizard;Ljava/lang/String;Ljava/lang/Runnable;)V", "GetShouldIgnoreOrAcceptButton_Lio_flic_poiclib_FlicScanWizard_Ljava_lang_String_Ljava_lang_Runnable_Handler")]
			public virtual unsafe void ShouldIgnoreOrAcceptButton (global::IO.Telrivo.Poiclib.FlicScanWizard wizard, string bdAddr, global::Java.Lang.IRunnable? acceptCallback)
			{
				IntPtr native_bdAddr = JNIEnv.NewString (bdAddr);
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [3];
					__args [0] = new JniArgumentValue ((wizard == null) ? IntPtr.Zero : ((global::Java.Lang.Object) wizard).Handle);
					__args [1] = new JniArgumentValue (native_bdAddr);
					// A null acceptCallback is sent to Java as a null reference rather than
					// rejected.
					__args [2] = new JniArgumentValue ((acceptCallback == null) ? IntPtr.Zero : ((global::Java.Lang.Object) acceptCallback).Handle);
					_members.InstanceMethods.InvokeVirtualVoidMethod ("shouldIgnoreOrAcceptButton.(Lio/flic/poiclib/FlicScanWizard;Ljava/lang/String;Ljava/lang/Runnable;)V", this, __args);
				} finally {
					// The address reference and both managed wrappers are released or kept alive
					// in the finally block, covering both normal return and exceptions.
					JNIEnv.DeleteLocalRef (native_bdAddr);
					GC.KeepAlive (wizard);
					GC.KeepAlive (acceptCallback);
				}
			}

			/// <summary>
			/// Gives Callback its own class handle, taken from the nested class name with the $
			/// separator, separate from the outer wizard class.
			/// </summary>
			internal static new IntPtr class_ref {
				get { return _members.JniPeerType.PeerReference.Handle; }
			}

			[DebuggerBrowsable (DebuggerBrowsableState.Never)]
			[EditorBrowsable (EditorBrowsableState.Never)]
			public override global::Java.Interop.JniPeerMembers JniPeerMembers {
				// Returns Callback's table, so calls made from Callback methods resolve against
				// the nested Java class.
				get { return _members; }
			}

			[DebuggerBrowsable (DebuggerBrowsableState.Never)]
			[EditorBrowsable (EditorBrowsableState.Never)]
			protected override IntPtr ThresholdClass {
				get { return _members.JniPeerType.PeerReference.Handle; }
			}

			[DebuggerBrowsable (DebuggerBrowsableState.Never)]
			[EditorBrowsable (EditorBrowsableState.Never)]
			protected override global::System.Type ThresholdType {
				get { return _members.ManagedPeerType; }
			}

			/// <summary>
			/// Used by the runtime and by CallbackInvoker to wrap a Java Callback instance that
			/// already exists, without running the Java constructor.
			/// </summary>
			protected Callback (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

			/// <summary>
			/// The JNI name uses $ for the nested class, and it must match the Register attributes
			/// exactly for class lookup to succeed.
			/// </summary>
			static readonly JniPeerMembers _members = new XAPeerMembers ("io/flic/poiclib/FlicScanWizard$Callback", typeof (Callback));
		}

		/// <summary>
		/// Uses the same Java class name as Callback, so a Java Callback instance can be wrapped by
		/// this concrete type even though Callback itself is abstract.
		/// </summary>
		[Register ("io/flic/poiclib/FlicScanWizard$Callback", DoNotGenerateAcw = true)]
		internal class CallbackInvoker : Callback {

			/// <summary>
			/// The only constructor wraps an existing handle, so this type never creates a new Java
			/// object.
			/// </summary>
			public CallbackInvoker (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) {}

			[DebuggerBrowsable (DebuggerBrowsableState.Never)]
			[EditorBrowsable (EditorBrowsableState.Never)]
			public override global::Java.Interop.JniPeerMembers JniPeerMembers {
				get { return _members; }
			}

			[DebuggerBrowsable (DebuggerBrowsableState.Never)]
			[EditorBrowsable (EditorBrowsableState.Never)]
			protected override global::System.Type ThresholdType {
				get { return _members.ManagedPeerType; }
			}

			/// <summary>
			/// A separate table keyed to CallbackInvoker, so ManagedPeerType reports
			/// CallbackInvoker for wrapped instances while the Java class stays the same.
			/// </summary>
			static readonly JniPeerMembers _members = new XAPeerMembers ("io/flic/poiclib/FlicScanWizard$Callback", typeof (CallbackInvoker));
		}

		// Metadata.xml XPath class reference: path="/api/package[@name='io.flic.poiclib']/class[@name='FlicScanWizard.ErrorCode']"
		[Register ("io/flic/poiclib/FlicScanWizard$ErrorCode", DoNotGenerateAcw=true)]
		public sealed class ErrorCode : global::Java.Lang.Object {
			/// <summary>
			/// The ten constants are listed alphabetically, not by value; their values cover 0 to 9
			/// with each used once. Because they are C# const, their values are copied into calling
			/// assemblies when those are built, so changing one requires rebuilding those callers.
			/// </summary>
			[Register ("ALREADY_SCANNING")]
			public const int AlreadyScanning = 0;

			[Register ("BLUETOOTH_ERROR")]
			public const int BluetoothError = 8;

			[Register ("BLUETOOTH_OFF")]
			public const int BluetoothOff = 1;

			[Register ("BUTTON_CONNECTION_TIMEOUT")]
			public const int ButtonConnectionTimeout = 4;

			[Register ("BUTTON_VERIFY_TIMEOUT")]
			public const int ButtonVerifyTimeout = 5;

			[Register ("CANCELLED")]
			public const int Cancelled = 9;

			[Register ("INTERNET_FAILURE")]
			public const int InternetFailure = 6;

			[Register ("INVALID_BUTTON_RESPONSE")]
			public const int InvalidButtonResponse = 7;

			[Register ("NO_BUTTONS_FOUND_DURING_SCAN")]
			public const int NoButtonsFoundDuringScan = 2;

			[Register ("ONLY_PRIVATE_BUTTONS_FOUND")]
			public const int OnlyPrivateButtonsFound = 3;

			/// <summary>
			/// ErrorCode has the same class-handle and dispatch members as the other types,
			/// although the class exposes only constants.
			/// </summary>
			internal static new IntPtr class_ref {
				get { return _members.JniPeerType.PeerReference.Handle; }
			}

			[DebuggerBrowsable (DebuggerBrowsableState.Never)]
			[EditorBrowsable (EditorBrowsableState.Never)]
			public override global::Java.Interop.JniPeerMembers JniPeerMembers {
				get { return _members; }
			}

			[DebuggerBrowsable (DebuggerBrowsableState.Never)]
			[EditorBrowsable (EditorBrowsableState.Never)]
			protected override IntPtr ThresholdClass {
				get { return _members.JniPeerType.PeerReference.Handle; }
			}

			[DebuggerBrowsable (DebuggerBrowsableState.Never)]
			[EditorBrowsable (EditorBrowsableState.Never)]
			protected override global::System.Type ThresholdType {
				get { return _members.ManagedPeerType; }
			}

			/// <summary>
			/// The constructor is internal and the class is sealed, so code outside this assembly
			/// cannot create or subclass ErrorCode; only wrapping an existing Java reference is
			/// possible.
			/// </summary>
			internal ErrorCode (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

			/// <summary>
			/// Keyed to the $ErrorCode nested class name, following the same pattern as Callback.
			/// </summary>
			static readonly JniPeerMembers _members = new XAPeerMembers ("io/flic/poiclib/FlicScanWizard$ErrorCode", typeof (ErrorCode));
		}
	}
}
