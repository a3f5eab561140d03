/*
 * Lets managed code receive the Java manager-listener callbacks by subclassing this adapter and
 * overriding its virtual methods. Each callback is built from four parts: a cached static
 * delegate, a lazy getter named in the method's Register attribute, a static n_ entry point that
 * Java calls, and a public virtual method. The n_ entry point finds the managed peer for the Java
 * handle, converts the JNI arguments and calls the virtual method, so an override runs. If the
 * virtual method is not overridden, or an override calls base, the call goes back to the Java
 * method through the shared _members table.
 */
using Android.Runtime;
using Java.Interop;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace IO.Telrivo.Poiclib
{
	// Metadata.xml XPath class reference: path="/api/package[@name='io.flic.poiclib']/class[@name='FlicManagerAdapter']"
	[global::Android.Runtime.Register("io/flic/poiclib/FlicManagerAdapter", DoNotGenerateAcw = true)]
	public class FlicManagerAdapter : global::Java.Lang.Object, global::IO.Telrivo.Poiclib.IFlicManagerListener
	{
		/// <summary>
		/// Shared JNI member table for the Java class named in the Register attribute; every
		/// handle, type lookup and invoke below goes through it, so the class path string must
		/// match the Java class.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers("io/flic/poiclib/FlicManagerAdapter", typeof(FlicManagerAdapter));

		/// <summary>
		/// Raw JNI handle of the Java class object, taken from the shared member table.
		/// </summary>
		internal static IntPtr class_ref
		{
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers
		{
			get { return _members; }
		}

		/// <summary>
		/// The runtime uses ThresholdClass and ThresholdType to choose between direct and virtual
		/// dispatch for calls made on this object.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override IntPtr ThresholdClass
		{
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override global::System.Type ThresholdType
		{
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Used by the runtime to wrap an existing Java object; transfer says whether this peer
		/// takes over the given reference.
		/// </summary>
		protected FlicManagerAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='io.flic.poiclib']/class[@name='FlicManagerAdapter']/constructor[@name='FlicManagerAdapter' and count(parameter)=0]"
		[Register(".ctor", "()V", "")]
		public FlicManagerAdapter() : base(IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A nonzero Handle means the Java object already exists, so returning here avoids
			// creating a second one.
			if (Handle != IntPtr.Zero)
				return;

			try
			{
				// StartCreateInstance receives this.GetType(), so the runtime type, which may be a
				// subclass, takes part in creating the Java object. SetHandle with
				// TransferLocalRef takes ownership of the returned local reference.
				// FinishCreateInstance then runs the Java no-argument constructor.
				JniObjectReference __ctor = _members.InstanceMethods.StartCreateInstance("()V", this.GetType(), null);
				SetHandle(__ctor.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance("()V", this, null);
			}
			finally
			{
			}
		}

		/// <summary>
		/// Created on first request by the getter below and reused after that.
		/// </summary>
		private static Delegate? cb_onBdAddrRangeSyncFailed;

		/// <summary>
		/// The Register attribute on OnBdAddrRangeSyncFailed names this getter, and the runtime
		/// calls it when it binds the native method for a subclass.
		/// </summary>
		private static Delegate GetOnBdAddrRangeSyncFailedHandler()
		{
			if (cb_onBdAddrRangeSyncFailed is null)
				cb_onBdAddrRangeSyncFailed = JNINativeWrapper.CreateDelegate((_JniMarshal_PP_V)n_OnBdAddrRangeSyncFailed);
			return cb_onBdAddrRangeSyncFailed;
		}

		/// <summary>
		/// Called from Java. It looks up the managed peer with DoNotTransfer, so the JNI reference
		/// stays with the caller, then dispatches virtually so a subclass override runs.
		/// </summary>
		private static void n_OnBdAddrRangeSyncFailed(IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<IO.Telrivo.Poiclib.FlicManagerAdapter>(jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			__this.OnBdAddrRangeSyncFailed();
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='io.flic.poiclib']/class[@name='FlicManagerAdapter']/method[@name='onBdAddrRangeSyncFailed' and count(parameter)=0]"
		[Register("onBdAddrRangeSyncFailed", "()V", "GetOnBdAddrRangeSyncFailedHandler")]
		public virtual unsafe void OnBdAddrRangeSyncFailed()
		{
			try
			{
				// The string "name.signature" picks the Java method. Calling the base method here
				// sends the call to the Java implementation.
				_members.InstanceMethods.InvokeVirtualVoidMethod("onBdAddrRangeSyncFailed.()V", this, null);
			}
			finally
			{
			}
		}

		private static Delegate? cb_onBluetoothStateChange_I;

		private static Delegate GetOnBluetoothStateChange_IHandler()
		{
			if (cb_onBluetoothStateChange_I is null)
				cb_onBluetoothStateChange_I = JNINativeWrapper.CreateDelegate((_JniMarshal_PPI_V)n_OnBluetoothStateChange_I);
			return cb_onBluetoothStateChange_I;
		}

		/// <summary>
		/// The Java int state is passed through as-is, with no conversion or range check.
		/// </summary>
		private static void n_OnBluetoothStateChange_I(IntPtr jnienv, IntPtr native__this, int state)
		{
			var __this = global::Java.Lang.Object.GetObject<IO.Telrivo.Poiclib.FlicManagerAdapter>(jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			__this.OnBluetoothStateChange(state);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='io.flic.poiclib']/class[@name='FlicManagerAdapter']/method[@name='onBluetoothStateChange' and count(parameter)=1 and parameter[1][@type='int']]"
		[Register("onBluetoothStateChange", "(I)V", "GetOnBluetoothStateChange_IHandler")]
		public virtual unsafe void OnBluetoothStateChange(int state)
		{
			try
			{
				// Holds one slot per Java parameter, in signature order; the array lives on the
				// stack only for the duration of this call.
				JniArgumentValue* __args = stackalloc JniArgumentValue[1];
				__args[0] = new JniArgumentValue(state);
				_members.InstanceMethods.InvokeVirtualVoidMethod("onBluetoothStateChange.(I)V", this, __args);
			}
			finally
			{
			}
		}

		private static Delegate? cb_onDiscover_Ljava_lang_String_IZI;

		private static Delegate GetOnDiscover_Ljava_lang_String_IZIHandler()
		{
			if (cb_onDiscover_Ljava_lang_String_IZI is null)
				cb_onDiscover_Ljava_lang_String_IZI = JNINativeWrapper.CreateDelegate((_JniMarshal_PPLIZI_V)n_OnDiscover_Ljava_lang_String_IZI);
			return cb_onDiscover_Ljava_lang_String_IZI;
		}

		/// <summary>
		/// bdAddr arrives as a jstring handle. GetString copies it into a managed string and leaves
		/// the reference with Java. The null-forgiving operator assumes Java never passes null
		/// here.
		/// </summary>
		private static void n_OnDiscover_Ljava_lang_String_IZI(IntPtr jnienv, IntPtr native__this, IntPtr native_bdAddr, int rssi, bool isPrivateMode, int revision)
		{
			var __this = global::Java.Lang.Object.GetObject<IO.Telrivo.Poiclib.FlicManagerAdapter>(jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			var bdAddr = Android.Runtime.JNIEnv.GetString(native_bdAddr, JniHandleOwnership.DoNotTransfer)!;
			__this.OnDiscover(bdAddr, rssi, isPrivateMode, revision);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='io.flic.poiclib']/class[@name='FlicManagerAdapter']/method[@name='onDiscover' and count(parameter)=4 and parameter[1][@type='java.lang.String'] and parameter[2][@type='int'] and parameter[3][@type='boolean'] and parameter[4][@type='int']]"
		[Register("onDiscover", "(Ljava/lang/String;IZI)V", "GetOnDiscover_Ljava_lang_String_IZIHandler")]
		public virtual unsafe void OnDiscover(string? bdAddr, int rssi, bool isPrivateMode, int revision)
		{
			// Makes a local JNI string from bdAddr. The finally block releases it even if the Java
			// call throws. The argument slots must follow the signature order String, int,
			// boolean, int.
			IntPtr native_bdAddr = JNIEnv.NewString(bdAddr);
			try
			{
				JniArgumentValue* __args = stackalloc JniArgumentValue[4];
				__args[0] = new JniArgumentValue(native_bdAddr);
				__args[1] = new JniArgumentValue(rssi);
				__args[2] = new JniArgumentValue(isPrivateMode);
				__args[3] = new JniArgumentValue(revision);
				_members.InstanceMethods.InvokeVirtualVoidMethod("onDiscover.(Ljava/lang/String;IZI)V", this, __args);
			}
			finally
			{
				// Frees the local reference created above, so repeated calls do not use up the JNI
				// local reference table.
				JNIEnv.DeleteLocalRef(native_bdAddr);
			}
		}

		private static Delegate? cb_onFoundUnknownButton_Ljava_lang_String_Z;

		private static Delegate GetOnFoundUnknownButton_Ljava_lang_String_ZHandler()
		{
			if (cb_onFoundUnknownButton_Ljava_lang_String_Z is null)
				cb_onFoundUnknownButton_Ljava_lang_String_Z = JNINativeWrapper.CreateDelegate((_JniMarshal_PPLZ_V)n_OnFoundUnknownButton_Ljava_lang_String_Z);
			return cb_onFoundUnknownButton_Ljava_lang_String_Z;
		}

		/// <summary>
		/// Same pattern as the discover entry point: the string is copied into managed form and
		/// notOwned is passed on unchanged.
		/// </summary>
		private static void n_OnFoundUnknownButton_Ljava_lang_String_Z(IntPtr jnienv, IntPtr native__this, IntPtr native_bdAddr, bool notOwned)
		{
			var __this = global::Java.Lang.Object.GetObject<IO.Telrivo.Poiclib.FlicManagerAdapter>(jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			var bdAddr = Android.Runtime.JNIEnv.GetString(native_bdAddr, JniHandleOwnership.DoNotTransfer)!;
			__this.OnFoundUnknownButton(bdAddr, notOwned);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='io.flic.poiclib']/class[@name='FlicManagerAdapter']/method[@name='onFoundUnknownButton' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='boolean']]"
		[Register("onFoundUnknownButton", "(Ljava/lang/String;Z)V", "GetOnFoundUnknownButton_Ljava_lang_String_ZHandler")]
		public virtual unsafe void OnFoundUnknownButton(string? bdAddr, bool notOwned)
		{
			// Local JNI string for bdAddr, released in the finally block below.
			IntPtr native_bdAddr = JNIEnv.NewString(bdAddr);
			try
			{
				JniArgumentValue* __args = stackalloc JniArgumentValue[2];
				__args[0] = new JniArgumentValue(native_bdAddr);
				__args[1] = new JniArgumentValue(notOwned);
				_members.InstanceMethods.InvokeVirtualVoidMethod("onFoundUnknownButton.(Ljava/lang/String;Z)V", this, __args);
			}
			finally
			{
				JNIEnv.DeleteLocalRef(native_bdAddr);
			}
		}

		private static Delegate? cb_onStartScanFailed;

		private static Delegate GetOnStartScanFailedHandler()
		{
			if (cb_onStartScanFailed is null)
				cb_onStartScanFailed = JNINativeWrapper.CreateDelegate((_JniMarshal_PP_Z)n_OnStartScanFailed);
			return cb_onStartScanFailed;
		}

		/// <summary>
		/// The only callback in this class with a return value; the bool from the managed method
		/// goes back to Java as the result of onStartScanFailed.
		/// </summary>
		private static bool n_OnStartScanFailed(IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<IO.Telrivo.Poiclib.FlicManagerAdapter>(jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			return __this.OnStartScanFailed();
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='io.flic.poiclib']/class[@name='FlicManagerAdapter']/method[@name='onStartScanFailed' and count(parameter)=0]"
		[Register("onStartScanFailed", "()Z", "GetOnStartScanFailedHandler")]
		public virtual unsafe bool OnStartScanFailed()
		{
			try
			{
				// Calls the Java method through the boolean invoke variant to match the ()Z
				// signature, and returns its result unchanged.
				bool __ret = _members.InstanceMethods.InvokeVirtualBooleanMethod("onStartScanFailed.()Z", this, null);
				return __ret;
			}
			finally
			{
			}
		}
	}
}
