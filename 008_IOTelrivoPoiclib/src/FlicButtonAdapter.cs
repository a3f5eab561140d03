/*
 * Binds a C# interface to a Java listener type for per-button callbacks. Each method's Register
 * attribute gives three things: the Java method name, its JNI signature, and a connector string.
 * The connector names a static handler getter and the invoker type and assembly that supply it.
 * The runtime uses these to route Java calls into C# members with the same argument order. Each
 * callback gets the Java button peer as p0, followed by ints and booleans that are passed on
 * unchanged.
 */
using System;
using Android.Runtime;
using Java.Interop;


namespace IO.Telrivo.Poiclib {
    /// <summary>
    /// This maps the interface to the Java type io/flic/poiclib/FlicButtonListener. The second
    /// argument, the signature slot, is empty for a type, and the third names the invoker type used
    /// to call a Java-side implementation.
    /// </summary>
    [global::Android.Runtime.Register ("io/flic/poiclib/FlicButtonListener", "", "IO.Flic.Poiclib.FlicButtonAdapterInvoker")]
    public interface FlicButtonAdapter : IJavaObject, IDisposable, IJavaPeerable {
        [global::Android.Runtime.Register ("onBootCounterUpdated", "(Lio/flic/poiclib/FlicButton;II)V", "GetOnBootCounterUpdated_Lio_flic_poiclib_FlicButton_IIHandler:IO.Flic.Poiclib.FlicButtonAdapterInvoker, Bullseye.Droid")]
        void OnBootCounterUpdated(FlicButton p0, int p1, int p2);

        /// <summary>
        /// (…;ZIZZ)V maps in order to p1 bool, p2 int, p3 bool and p4 bool.
        /// onButtonSingleOrDoubleClick and onButtonUpOrDown share this shape, which
        /// _JniMarshal_PPLZIZZ_V spells out.
        /// </summary>
        [global::Android.Runtime.Register ("onButtonClickOrHold", "(Lio/flic/poiclib/FlicButton;ZIZZ)V", "GetOnButtonClickOrHold_Lio_flic_poiclib_FlicButton_ZIZZHandler:IO.Flic.Poiclib.FlicButtonAdapterInvoker, Bullseye.Droid")]
        void OnButtonClickOrHold(FlicButton p0, bool p1, int p2, bool p3, bool p4);

        [global::Android.Runtime.Register ("onButtonSingleOrDoubleClick", "(Lio/flic/poiclib/FlicButton;ZIZZ)V", "GetOnButtonSingleOrDoubleClick_Lio_flic_poiclib_FlicButton_ZIZZHandler:IO.Flic.Poiclib.FlicButtonAdapterInvoker, Bullseye.Droid")]
        void OnButtonSingleOrDoubleClick(FlicButton p0, bool p1, int p2, bool p3, bool p4);

        /// <summary>
        /// One more trailing Z than the click-or-hold shape adds bool p5; this matches
        /// _JniMarshal_PPLZIZZZ_V.
        /// </summary>
        [global::Android.Runtime.Register ("onButtonSingleOrDoubleClickOrHold", "(Lio/flic/poiclib/FlicButton;ZIZZZ)V", "GetOnButtonSingleOrDoubleClickOrHold_Lio_flic_poiclib_FlicButton_ZIZZZHandler:IO.Flic.Poiclib.FlicButtonAdapterInvoker, Bullseye.Droid")]
        void OnButtonSingleOrDoubleClickOrHold(FlicButton p0, bool p1, int p2, bool p3, bool p4, bool p5);

        [global::Android.Runtime.Register ("onButtonUpOrDown", "(Lio/flic/poiclib/FlicButton;ZIZZ)V", "GetOnButtonUpOrDown_Lio_flic_poiclib_FlicButton_ZIZZHandler:IO.Flic.Poiclib.FlicButtonAdapterInvoker, Bullseye.Droid")]
        void OnButtonUpOrDown(FlicButton p0, bool p1, int p2, bool p3, bool p4);

        /// <summary>
        /// Both onConnect and onReady take only the button, which is the _JniMarshal_PPL_V shape.
        /// </summary>
        [global::Android.Runtime.Register ("onConnect", "(Lio/flic/poiclib/FlicButton;)V", "GetOnConnect_Lio_flic_poiclib_FlicButton_Handler:IO.Flic.Poiclib.FlicButtonAdapterInvoker, Bullseye.Droid")]
        void OnConnect(FlicButton p0);

        /// <summary>
        /// (…;I)V carries the button plus one int, the _JniMarshal_PPLI_V shape shared with
        /// onGotRevision.
        /// </summary>
        [global::Android.Runtime.Register ("onConnectionFailed", "(Lio/flic/poiclib/FlicButton;I)V", "GetOnConnectionFailed_Lio_flic_poiclib_FlicButton_IHandler:IO.Flic.Poiclib.FlicButtonAdapterInvoker, Bullseye.Droid")]
        void OnConnectionFailed(FlicButton p0, int p1);

        /// <summary>
        /// (…;IZ)V makes p1 an int and p2 a bool, the _JniMarshal_PPLIZ_V shape.
        /// </summary>
        [global::Android.Runtime.Register ("onDisconnect", "(Lio/flic/poiclib/FlicButton;IZ)V", "GetOnDisconnect_Lio_flic_poiclib_FlicButton_IZHandler:IO.Flic.Poiclib.FlicButtonAdapterInvoker, Bullseye.Droid")]
        void OnDisconnect(FlicButton p0, int p1, bool p2);

        [global::Android.Runtime.Register ("onGotRevision", "(Lio/flic/poiclib/FlicButton;I)V", "GetOnGotRevision_Lio_flic_poiclib_FlicButton_IHandler:IO.Flic.Poiclib.FlicButtonAdapterInvoker, Bullseye.Droid")]
        void OnGotRevision(FlicButton p0, int p1);

        /// <summary>
        /// With two ints after the button, this shares the shape of onBootCounterUpdated and of
        /// _JniMarshal_PPLII_V.
        /// </summary>
        [global::Android.Runtime.Register ("onReadRemoteRssi", "(Lio/flic/poiclib/FlicButton;II)V", "GetOnReadRemoteRssi_Lio_flic_poiclib_FlicButton_IIHandler:IO.Flic.Poiclib.FlicButtonAdapterInvoker, Bullseye.Droid")]
        void OnReadRemoteRssi(FlicButton p0, int p1, int p2);

        [global::Android.Runtime.Register ("onReady", "(Lio/flic/poiclib/FlicButton;)V", "GetOnReady_Lio_flic_poiclib_FlicButton_Handler:IO.Flic.Poiclib.FlicButtonAdapterInvoker, Bullseye.Droid")]
        void OnReady(FlicButton p0);

    }
}
