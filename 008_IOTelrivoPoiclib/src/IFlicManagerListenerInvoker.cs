/*
 * Declares delegate shapes for native callbacks from Java and a manager-level listener interface
 * bound to io/flic/poiclib/FlicManagerListener. Each delegate's name spells out its parameter and
 * return types. Each listener method's Register attribute supplies the Java name, JNI signature
 * and handler connector the runtime needs to route a Java call into it. The delegates sit in the
 * global namespace as internal types, so code anywhere in this assembly can refer to them by bare
 * name.
 */
using System;
using Android.Runtime;
using Java.Interop;


internal delegate void _JniMarshal_PPIIII_V(IntPtr jnienv, IntPtr klass, int p0, int p1, int p2, int p3);

internal delegate void _JniMarshal_PPI_V(IntPtr jnienv, IntPtr klass, int p0);

internal delegate void _JniMarshal_PPLII_V(IntPtr jnienv, IntPtr klass, IntPtr p0, int p1, int p2);

internal delegate void _JniMarshal_PPLIZI_V(IntPtr jnienv, IntPtr klass, IntPtr p0, int p1, bool p2, int p3);

internal delegate void _JniMarshal_PPLIZ_V(IntPtr jnienv, IntPtr klass, IntPtr p0, int p1, bool p2);

internal delegate void _JniMarshal_PPLI_V(IntPtr jnienv, IntPtr klass, IntPtr p0, int p1);

internal delegate void _JniMarshal_PPLLIZI_V(IntPtr jnienv, IntPtr klass, IntPtr p0, IntPtr p1, int p2, bool p3, int p4);

internal delegate void _JniMarshal_PPLLL_V(IntPtr jnienv, IntPtr klass, IntPtr p0, IntPtr p1, IntPtr p2);

internal delegate void _JniMarshal_PPLL_V(IntPtr jnienv, IntPtr klass, IntPtr p0, IntPtr p1);

internal delegate void _JniMarshal_PPLZIZZZ_V(IntPtr jnienv, IntPtr klass, IntPtr p0, bool p1, int p2, bool p3, bool p4, bool p5);

internal delegate void _JniMarshal_PPLZIZZ_V(IntPtr jnienv, IntPtr klass, IntPtr p0, bool p1, int p2, bool p3, bool p4);

internal delegate void _JniMarshal_PPLZ_V(IntPtr jnienv, IntPtr klass, IntPtr p0, bool p1);

internal delegate void _JniMarshal_PPL_V(IntPtr jnienv, IntPtr klass, IntPtr p0);

internal delegate int _JniMarshal_PP_I(IntPtr jnienv, IntPtr klass);

internal delegate IntPtr _JniMarshal_PP_L(IntPtr jnienv, IntPtr klass);

internal delegate void _JniMarshal_PP_V(IntPtr jnienv, IntPtr klass);

/// <summary>
/// PP_Z takes only the two pointers and returns bool, the shape of onStartScanFailed's ()Z.
/// </summary>
internal delegate bool _JniMarshal_PP_Z(IntPtr jnienv, IntPtr klass);

namespace IO.Telrivo.Poiclib {
    [global::Android.Runtime.Register ("io/flic/poiclib/FlicManagerListener", "", "IO.Flic.Poiclib.IFlicManagerListenerInvoker")]
    public interface IFlicManagerListener : IJavaObject, IDisposable, IJavaPeerable {
        /// <summary>
        /// Its signature ()V has no arguments and no return value, the PP_V shape.
        /// </summary>
        [global::Android.Runtime.Register ("onBdAddrRangeSyncFailed", "()V", "GetOnBdAddrRangeSyncFailedHandler:IO.Flic.Poiclib.IFlicManagerListenerInvoker, Bullseye.Droid")]
        void OnBdAddrRangeSyncFailed();

        [global::Android.Runtime.Register ("onBluetoothStateChange", "(I)V", "GetOnBluetoothStateChange_IHandler:IO.Flic.Poiclib.IFlicManagerListenerInvoker, Bullseye.Droid")]
        void OnBluetoothStateChange(int p0);

        /// <summary>
        /// The java.lang.String argument arrives natively as an object reference, hence the IntPtr
        /// first in PPLIZI_V, while this method declares it as a C# string.
        /// </summary>
        [global::Android.Runtime.Register ("onDiscover", "(Ljava/lang/String;IZI)V", "GetOnDiscover_Ljava_lang_String_IZIHandler:IO.Flic.Poiclib.IFlicManagerListenerInvoker, Bullseye.Droid")]
        void OnDiscover(string p0, int p1, bool p2, int p3);

        [global::Android.Runtime.Register ("onFoundUnknownButton", "(Ljava/lang/String;Z)V", "GetOnFoundUnknownButton_Ljava_lang_String_ZHandler:IO.Flic.Poiclib.IFlicManagerListenerInvoker, Bullseye.Droid")]
        void OnFoundUnknownButton(string p0, bool p1);

        /// <summary>
        /// Its signature ()Z makes this the only method in the interface that returns a value; the
        /// bool goes back to the Java caller.
        /// </summary>
        [global::Android.Runtime.Register ("onStartScanFailed", "()Z", "GetOnStartScanFailedHandler:IO.Flic.Poiclib.IFlicManagerListenerInvoker, Bullseye.Droid")]
        bool OnStartScanFailed();

    }
}
