/*
 * Wraps a Java manager object so .NET code can read its Bluetooth and scan state, control scanning
 * and connections, look up or forget buttons, and receive its callbacks as .NET events. Each
 * member builds a "name.signature" key and passes it, with this instance's handle and any
 * arguments, to the static _members table, which resolves the Java method and makes the call. The
 * five events share one listener implementor, held weakly in a single field. The first handler
 * added creates that implementor and installs it through SetEventListener. Removing handlers can
 * clear the Java listener with a null argument.
 */
using System;
using System.Collections.Generic;
using Android.Runtime;
using Java.Interop;

namespace IO.Telrivo.Poiclib
{
    // Metadata.xml XPath class reference: path="/api/package[@name='io.flic.poiclib']/class[@name='FlicManager']"
    [global::Android.Runtime.Register ("io/flic/poiclib/FlicManager", DoNotGenerateAcw=true)]
#pragma warning disable CA1711 // Identifiers should not have incorrect suffix.
    public sealed class FlicManager : global::Java.Lang.Object {
#pragma warning restore CA1711
        /// <summary>
        /// Values are given out of declaration order: off is 10, turning on is 11, on is 12 and
        /// turning off is 13, so code that compares ranges must use these numbers rather than
        /// member order.
        /// </summary>
        [global::Android.Runtime.Register ("BLUETOOTH_STATE_OFF")]
        public const int BluetoothStateOff = 10;

        /// <summary>
        /// C# const values are copied into calling assemblies when they compile, so a change here
        /// only reaches callers after they are rebuilt.
        /// </summary>
        [global::Android.Runtime.Register ("BLUETOOTH_STATE_ON")]
        public const int BluetoothStateOn = 12;

        [global::Android.Runtime.Register ("BLUETOOTH_STATE_TURNING_OFF")]
        public const int BluetoothStateTurningOff = 13;

        [global::Android.Runtime.Register ("BLUETOOTH_STATE_TURNING_ON")]
        public const int BluetoothStateTurningOn = 11;

        /// <summary>
        /// Shared by all five events. EventHelper reads and replaces it through the ref argument,
        /// creating a new implementor when the reference is empty or its target has been collected.
        /// Being weak, this field alone does not keep the implementor alive.
        /// </summary>
        global::System.WeakReference? weak_implementor_SetEventListener_A2F0;

        /// <summary>
        /// Returns the JNI class handle that _members resolved for the Java class this wrapper is
        /// registered under.
        /// </summary>
        internal static new IntPtr class_ref {
            get {
                return _members.JniPeerType.PeerReference.Handle;
            }
        }

#pragma warning disable CA1711 // Identifiers should not have incorrect suffix.
        /// <summary>
        /// Hands the base Java.Lang.Object this class's own member table, so base-class calls look
        /// up methods on this Java class.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
        [global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public override global::Java.Interop.JniPeerMembers JniPeerMembers {
#pragma warning restore CA1711
            get { return _members; }
        }

        /// <summary>
        /// Together with ThresholdType, reports this class to the base type as the type being
        /// bound, using the same class handle as class_ref.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
        [global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
        protected override IntPtr ThresholdClass {
            get { return _members.JniPeerType.PeerReference.Handle; }
        }

        /// <summary>
        /// Returns the managed type _members was built with, which is typeof(FlicManager).
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
        [global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
        protected override global::System.Type ThresholdType {
            get { return _members.ManagedPeerType; }
        }

        /// <summary>
        /// Internal and the only constructor, so .NET code never creates one directly. Instances
        /// come from wrapping a Java reference, as the Manager getter does through GetObject.
        /// </summary>
        internal FlicManager (IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base (javaReference, transfer) {}

        /// <summary>
        /// Each read makes a JNI call, so the value is never cached and may differ between two
        /// reads.
        /// </summary>
        public int BluetoothState {
            // Metadata.xml XPath method reference: path="/api/package[@name='io.flic.poiclib']/class[@name='FlicManager']/method[@name='getBluetoothState' and count(parameter)=0]"
            [global::Android.Runtime.Register ("getBluetoothState", "()I", "")]
            get {
                // _members uses this "name.signature" string to find and cache the Java method ID,
                // so it must match the Java method's name and JNI signature exactly.
                const string __id = "getBluetoothState.()I";
                try {
                    // A nonvirtual call fits here because the class is sealed and no override can
                    // exist on the .NET side. A null argument pointer means the method takes no
                    // arguments.
                    var __rm = _members.InstanceMethods.InvokeNonvirtualInt32Method (__id, this, null);
                    return __rm;
                } finally {
                }
            }
        }

        /// <summary>
        /// Read fresh through JNI on every access, like BluetoothState.
        /// </summary>
        public bool IsScanning {
            // Metadata.xml XPath method reference: path="/api/package[@name='io.flic.poiclib']/class[@name='FlicManager']/method[@name='isScanning' and count(parameter)=0]"
            [global::Android.Runtime.Register ("isScanning", "()Z", "")]
            get {
                const string __id = "isScanning.()Z";
                try {
                    // The "()Z" signature makes the Java boolean come back as a .NET bool.
                    var __rm = _members.InstanceMethods.InvokeNonvirtualBooleanMethod (__id, this, null);
                    return __rm;
                } finally {
                }
            }
        }

        /// <summary>
        /// Each read calls Java again and builds a new wrapper around the returned list.
        /// </summary>
        public global::System.Collections.Generic.IList<global::IO.Telrivo.Poiclib.FlicButton> KnownButtons {
            // Metadata.xml XPath method reference: path="/api/package[@name='io.flic.poiclib']/class[@name='FlicManager']/method[@name='getKnownButtons' and count(parameter)=0]"
            [global::Android.Runtime.Register ("getKnownButtons", "()Ljava/util/List;", "")]
            get {
                const string __id = "getKnownButtons.()Ljava/util/List;";
                try {
                    var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod (__id, this, null);
                    // TransferLocalRef gives the new JavaList ownership of the local reference
                    // from the call, so it is not deleted here.
                    return global::Android.Runtime.JavaList<global::IO.Telrivo.Poiclib.FlicButton>.FromJniHandle (__rm.Handle, JniHandleOwnership.TransferLocalRef);
                } finally {
                }
            }
        }

        /// <summary>
        /// Static, so it uses StaticMethods and passes no instance. Several reads may give
        /// different wrapper objects for the same Java object.
        /// </summary>
        public static IO.Telrivo.Poiclib.FlicManager Manager {
            // Metadata.xml XPath method reference: path="/api/package[@name='io.flic.poiclib']/class[@name='FlicManager']/method[@name='getManager' and count(parameter)=0]"
            [global::Android.Runtime.Register ("getManager", "()Lio/flic/poiclib/FlicManager;", "")]
            get {
                const string __id = "getManager.()Lio/flic/poiclib/FlicManager;";
                try {
                    // Only the method key and a null argument pointer are passed, since the method
                    // is static and takes no arguments.
                    var __rm = _members.StaticMethods.InvokeObjectMethod (__id, null);
                    // The ! only silences the nullable warning. The result of GetObject is not
                    // checked for null here.
                    return global::Java.Lang.Object.GetObject<global::IO.Telrivo.Poiclib.FlicManager> (__rm.Handle, JniHandleOwnership.TransferLocalRef)!;
                } finally {
                }
            }
        }

        /// <summary>
        /// Marked unsafe because the setter stackallocs its argument array.
        /// </summary>
        public unsafe int MinimumSignalStrength {
            // Metadata.xml XPath method reference: path="/api/package[@name='io.flic.poiclib']/class[@name='FlicManager']/method[@name='getMinimumSignalStrength' and count(parameter)=0]"
            [global::Android.Runtime.Register ("getMinimumSignalStrength", "()I", "")]
            get {
                const string __id = "getMinimumSignalStrength.()I";
                try {
                    // The getter has the same JNI call shape as BluetoothState.
                    var __rm = _members.InstanceMethods.InvokeNonvirtualInt32Method (__id, this, null);
                    return __rm;
                } finally {
                }
            }

            // Metadata.xml XPath method reference: path="/api/package[@name='io.flic.poiclib']/class[@name='FlicManager']/method[@name='setMinimumSignalStrength' and count(parameter)=1 and parameter[1][@type='int']]"
            [global::Android.Runtime.Register ("setMinimumSignalStrength", "(I)V", "")]
            set {
                // The key matches the one-int signature "(I)V", which is how value is sent.
                const string __id = "setMinimumSignalStrength.(I)V";
                try {
                    // One stack slot holds the single int argument. It is freed when the setter
                    // returns, so no heap allocation or cleanup is needed.
                    JniArgumentValue* __args = stackalloc JniArgumentValue [1];
                    __args [0] = new JniArgumentValue (value);
                    _members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
                } finally {
                }
            }
        }

        /// <summary>
        /// Returns a new or existing wrapper for the Java wizard on each read, taking over the
        /// local reference. The ! does no null check.
        /// </summary>
        public global::IO.Telrivo.Poiclib.FlicScanWizard ScanWizard {
            // Metadata.xml XPath method reference: path="/api/package[@name='io.flic.poiclib']/class[@name='FlicManager']/method[@name='getScanWizard' and count(parameter)=0]"
            [global::Android.Runtime.Register ("getScanWizard", "()Lio/flic/poiclib/FlicScanWizard;", "")]
            get {
                const string __id = "getScanWizard.()Lio/flic/poiclib/FlicScanWizard;";
                try {
                    var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod (__id, this, null);
                    return global::Java.Lang.Object.GetObject<global::IO.Telrivo.Poiclib.FlicScanWizard> (__rm.Handle, JniHandleOwnership.TransferLocalRef)!;
                } finally {
                }
            }
        }

        // Metadata.xml XPath method reference: path="/api/package[@name='io.flic.poiclib']/class[@name='FlicManager']/method[@name='disconnectAll' and count(parameter)=0]"
        [global::Android.Runtime.Register ("disconnectAll", "()V", "")]
        public unsafe void DisconnectAll ()
        {
            // The call takes no arguments, so the empty finally has nothing to release.
            const string __id = "disconnectAll.()V";
            try {
                _members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, null);
            } finally {
            }
        }

        // Metadata.xml XPath method reference: path="/api/package[@name='io.flic.poiclib']/class[@name='FlicManager']/method[@name='forgetButton' and count(parameter)=1 and parameter[1][@type='io.flic.poiclib.FlicButton']]"
        [global::Android.Runtime.Register ("forgetButton", "(Lio/flic/poiclib/FlicButton;)V", "")]
        public unsafe void ForgetButton (global::IO.Telrivo.Poiclib.FlicButton? button)
        {
            // The key must match the signature with the FlicButton parameter type or the method
            // lookup fails.
            const string __id = "forgetButton.(Lio/flic/poiclib/FlicButton;)V";
            try {
                JniArgumentValue* __args = stackalloc JniArgumentValue [1];
                // A null button is sent as IntPtr.Zero, which reaches Java as null. Otherwise the
                // wrapper's raw handle is sent.
                __args [0] = new JniArgumentValue ((button == null) ? IntPtr.Zero : ((global::Java.Lang.Object) button).Handle);
                _members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
            } finally {
                // Keeps the button wrapper reachable until the JNI call has returned, so the
                // garbage collector cannot finalize it and release the handle while Java is still
                // using it.
                global::System.GC.KeepAlive (button);
            }
        }

        // Metadata.xml XPath method reference: path="/api/package[@name='io.flic.poiclib']/class[@name='FlicManager']/method[@name='getButtonByBdAddr' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
        [global::Android.Runtime.Register ("getButtonByBdAddr", "(Ljava/lang/String;)Lio/flic/poiclib/FlicButton;", "")]
        public unsafe global::IO.Telrivo.Poiclib.FlicButton? GetButtonByBdAddr (string? bdAddr)
        {
            // Created before the try, so the finally always has a reference to delete once the
            // call starts.
            var bdAddr_jls = global::Android.Runtime.JNIEnv.NewString (bdAddr);
            const string __id = "getButtonByBdAddr.(Ljava/lang/String;)Lio/flic/poiclib/FlicButton;";
            try {
                JniArgumentValue* __args = stackalloc JniArgumentValue [1];
                __args [0] = new JniArgumentValue (bdAddr_jls);
                var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod (__id, this, __args);
                // The return type is nullable because Java may return no button for the given
                // bdAddr.
                return global::Java.Lang.Object.GetObject<global::IO.Telrivo.Poiclib.FlicButton> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
            } finally {
                // Deletes the local string reference even if the call throws. Local references
                // pile up until the thread returns to Java, so each call must free its own.
                global::Android.Runtime.JNIEnv.DeleteLocalRef (bdAddr_jls);
            }
        }

        // Metadata.xml XPath method reference: path="/api/package[@name='io.flic.poiclib']/class[@name='FlicManager']/method[@name='getLogs' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
        [global::Android.Runtime.Register ("getLogs", "(Ljava/lang/String;)[B", "")]
        public unsafe byte[]? GetLogs (string? metaInfo)
        {
            // Converts metaInfo to a Java string local reference, which is deleted in the finally.
            var metaInfo_jls = global::Android.Runtime.JNIEnv.NewString (metaInfo);
            const string __id = "getLogs.(Ljava/lang/String;)[B";
            try {
                JniArgumentValue* __args = stackalloc JniArgumentValue [1];
                __args [0] = new JniArgumentValue (metaInfo_jls);
                var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod (__id, this, __args);
                // GetArray reads the Java byte array into a .NET byte[] and takes over the local
                // reference because of TransferLocalRef.
                return (byte[]?) global::Android.Runtime.JNIEnv.GetArray (__rm.Handle, JniHandleOwnership.TransferLocalRef, typeof (byte));
            } finally {
                // Frees the string reference whether the call succeeded or threw.
                global::Android.Runtime.JNIEnv.DeleteLocalRef (metaInfo_jls);
            }
        }

        // Metadata.xml XPath method reference: path="/api/package[@name='io.flic.poiclib']/class[@name='FlicManager']/method[@name='init' and count(parameter)=3 and parameter[1][@type='android.content.Context'] and parameter[2][@type='java.lang.String'] and parameter[3][@type='java.lang.String']]"
        [global::Android.Runtime.Register ("init", "(Landroid/content/Context;Ljava/lang/String;Ljava/lang/String;)V", "")]
        public static unsafe void Init (global::Android.Content.Context? appContext, string? appId, string? appSecret)
        {
            // Static entry point taking the application context and two strings. Both strings
            // become Java local references before the try, and the finally deletes them.
            var appId_jls = global::Android.Runtime.JNIEnv.NewString (appId);
            var appSecret_jls = global::Android.Runtime.JNIEnv.NewString (appSecret);
            const string __id = "init.(Landroid/content/Context;Ljava/lang/String;Ljava/lang/String;)V";
            try {
                // The three slots follow the JNI signature order: context, then appId, then
                // appSecret. Reordering them would send the wrong types to Java.
                JniArgumentValue* __args = stackalloc JniArgumentValue [3];
                // A null appContext is sent as a Java null rather than dereferenced.
                __args [0] = new JniArgumentValue ((appContext == null) ? IntPtr.Zero : ((global::Java.Lang.Object) appContext).Handle);
                __args [1] = new JniArgumentValue (appId_jls);
                __args [2] = new JniArgumentValue (appSecret_jls);
                // StaticMethods is used because no FlicManager instance is involved.
                _members.StaticMethods.InvokeVoidMethod (__id, __args);
            } finally {
                global::Android.Runtime.JNIEnv.DeleteLocalRef (appId_jls);
                global::Android.Runtime.JNIEnv.DeleteLocalRef (appSecret_jls);
                // Keeps the context wrapper alive until Java has received its handle. Only the two
                // strings this method created are deleted; the context's handle stays owned by its
                // wrapper.
                global::System.GC.KeepAlive (appContext);
            }
        }

        // Metadata.xml XPath method reference: path="/api/package[@name='io.flic.poiclib']/class[@name='FlicManager']/method[@name='isButtonKnown' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
        [global::Android.Runtime.Register ("isButtonKnown", "(Ljava/lang/String;)Z", "")]
        public unsafe bool IsButtonKnown (string? bdAddr)
        {
            // Same string handling as GetButtonByBdAddr, but the result is a plain bool.
            var bdAddr_jls = global::Android.Runtime.JNIEnv.NewString (bdAddr);
            const string __id = "isButtonKnown.(Ljava/lang/String;)Z";
            try {
                JniArgumentValue* __args = stackalloc JniArgumentValue [1];
                __args [0] = new JniArgumentValue (bdAddr_jls);
                // The Java boolean comes back as a .NET bool.
                var __rm = _members.InstanceMethods.InvokeNonvirtualBooleanMethod (__id, this, __args);
                return __rm;
            } finally {
                global::Android.Runtime.JNIEnv.DeleteLocalRef (bdAddr_jls);
            }
        }

        // Metadata.xml XPath method reference: path="/api/package[@name='io.flic.poiclib']/class[@name='FlicManager']/method[@name='restartBluetooth' and count(parameter)=0]"
        [global::Android.Runtime.Register ("restartBluetooth", "()V", "")]
        public unsafe void RestartBluetooth ()
        {
            // A call with no arguments and no result.
            const string __id = "restartBluetooth.()V";
            try {
                _members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, null);
            } finally {
            }
        }

        // Metadata.xml XPath method reference: path="/api/package[@name='io.flic.poiclib']/class[@name='FlicManager']/method[@name='setEventListener' and count(parameter)=1 and parameter[1][@type='io.flic.poiclib.FlicManagerListener']]"
        [global::Android.Runtime.Register ("setEventListener", "(Lio/flic/poiclib/FlicManagerListener;)V", "")]
        public unsafe void SetEventListener (global::IO.Telrivo.Poiclib.IFlicManagerListener? listener)
        {
            // The event accessors below pass this method to EventHelper to install the shared
            // implementor, and call it with null when the implementor has no handlers left. A
            // direct call and the events therefore go through the same Java call.
            const string __id = "setEventListener.(Lio/flic/poiclib/FlicManagerListener;)V";
            try {
                JniArgumentValue* __args = stackalloc JniArgumentValue [1];
                // A null listener is sent as a Java null.
                __args [0] = new JniArgumentValue ((listener == null) ? IntPtr.Zero : ((global::Java.Lang.Object) listener).Handle);
                _members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
            } finally {
                // Keeps the listener wrapper alive until the JNI call has returned.
                global::System.GC.KeepAlive (listener);
            }
        }

        // Metadata.xml XPath method reference: path="/api/package[@name='io.flic.poiclib']/class[@name='FlicManager']/method[@name='startScan' and count(parameter)=0]"
        [global::Android.Runtime.Register ("startScan", "()V", "")]
        public unsafe void StartScan ()
        {
            // Scan state can be read back through IsScanning.
            const string __id = "startScan.()V";
            try {
                _members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, null);
            } finally {
            }
        }

        // Metadata.xml XPath method reference: path="/api/package[@name='io.flic.poiclib']/class[@name='FlicManager']/method[@name='stopScan' and count(parameter)=0]"
        [global::Android.Runtime.Register ("stopScan", "()V", "")]
        public unsafe void StopScan ()
        {
            // A call with no arguments and no result.
            const string __id = "stopScan.()V";
            try {
                _members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, null);
            } finally {
            }
        }

        /// <summary>
        /// Add: EventHelper reuses the implementor in weak_implementor_SetEventListener_A2F0. If
        /// there is none, it makes one with __CreateIFlicManagerListenerImplementor and passes it
        /// to SetEventListener, then attaches the handler to the implementor's delegate for this
        /// callback.
        /// </summary>
        public event EventHandler BdAddrRangeSyncFailed {
            add {
                global::Java.Interop.EventHelper.AddEventHandler<global::IO.Telrivo.Poiclib.IFlicManagerListener, global::IO.Telrivo.Poiclib.IFlicManagerListenerImplementor>(
                        ref weak_implementor_SetEventListener_A2F0,
                        __CreateIFlicManagerListenerImplementor,
                        SetEventListener,
                        (__v) => __v.OnBdAddrRangeSyncFailedHandler += value);
            }
            // Remove: EventHelper detaches the handler. When __IsEmpty reports no handlers left on
            // any callback, it calls SetEventListener with null, which clears the Java listener
            // for all five events.
            remove {
                global::Java.Interop.EventHelper.RemoveEventHandler<global::IO.Telrivo.Poiclib.IFlicManagerListener, global::IO.Telrivo.Poiclib.IFlicManagerListenerImplementor>(
                        ref weak_implementor_SetEventListener_A2F0,
                        global::IO.Telrivo.Poiclib.IFlicManagerListenerImplementor.__IsEmpty,
                        (__v) => SetEventListener ((global::IO.Telrivo.Poiclib.IFlicManagerListener?) null),
                        (__v) => __v.OnBdAddrRangeSyncFailedHandler -= value);
            }
        }

        /// <summary>
        /// Uses the same shared implementor as BdAddrRangeSyncFailed, so adding a handler here does
        /// not replace listeners registered for the other events.
        /// </summary>
        public event EventHandler<BluetoothStateChangeEventArgs> BluetoothStateChange {
            add {
                global::Java.Interop.EventHelper.AddEventHandler<global::IO.Telrivo.Poiclib.IFlicManagerListener, global::IO.Telrivo.Poiclib.IFlicManagerListenerImplementor>(
                        ref weak_implementor_SetEventListener_A2F0,
                        __CreateIFlicManagerListenerImplementor,
                        SetEventListener,
                        (__v) => __v.OnBluetoothStateChangeHandler += value);
            }
            // The Java listener is only cleared once every event's handlers are gone, not just
            // this one's.
            remove {
                global::Java.Interop.EventHelper.RemoveEventHandler<global::IO.Telrivo.Poiclib.IFlicManagerListener, global::IO.Telrivo.Poiclib.IFlicManagerListenerImplementor>(
                        ref weak_implementor_SetEventListener_A2F0,
                        global::IO.Telrivo.Poiclib.IFlicManagerListenerImplementor.__IsEmpty,
                        (__v) => SetEventListener ((global::IO.Telrivo.Poiclib.IFlicManagerListener?) null),
                        (__v) => __v.OnBluetoothStateChangeHandler -= value);
            }
        }

        /// <summary>
        /// Follows the same add and remove pattern, attaching to OnDiscoverHandler on the shared
        /// implementor.
        /// </summary>
        public event EventHandler<DiscoverEventArgs> Discover {
            add {
                global::Java.Interop.EventHelper.AddEventHandler<global::IO.Telrivo.Poiclib.IFlicManagerListener, global::IO.Telrivo.Poiclib.IFlicManagerListenerImplementor>(
                        ref weak_implementor_SetEventListener_A2F0,
                        __CreateIFlicManagerListenerImplementor,
                        SetEventListener,
                        (__v) => __v.OnDiscoverHandler += value);
            }
            // Detaches from OnDiscoverHandler. The listener is cleared only when the implementor
            // is empty.
            remove {
                global::Java.Interop.EventHelper.RemoveEventHandler<global::IO.Telrivo.Poiclib.IFlicManagerListener, global::IO.Telrivo.Poiclib.IFlicManagerListenerImplementor>(
                        ref weak_implementor_SetEventListener_A2F0,
                        global::IO.Telrivo.Poiclib.IFlicManagerListenerImplementor.__IsEmpty,
                        (__v) => SetEventListener ((global::IO.Telrivo.Poiclib.IFlicManagerListener?) null),
                        (__v) => __v.OnDiscoverHandler -= value);
            }
        }

        /// <summary>
        /// Follows the same pattern, using OnFoundUnknownButtonHandler.
        /// </summary>
        public event EventHandler<FoundUnknownButtonEventArgs> FoundUnknownButton {
            add {
                global::Java.Interop.EventHelper.AddEventHandler<global::IO.Telrivo.Poiclib.IFlicManagerListener, global::IO.Telrivo.Poiclib.IFlicManagerListenerImplementor>(
                        ref weak_implementor_SetEventListener_A2F0,
                        __CreateIFlicManagerListenerImplementor,
                        SetEventListener,
                        (__v) => __v.OnFoundUnknownButtonHandler += value);
            }
            // Detaches from OnFoundUnknownButtonHandler with the same empty-check rule.
            remove {
                global::Java.Interop.EventHelper.RemoveEventHandler<global::IO.Telrivo.Poiclib.IFlicManagerListener, global::IO.Telrivo.Poiclib.IFlicManagerListenerImplementor>(
                        ref weak_implementor_SetEventListener_A2F0,
                        global::IO.Telrivo.Poiclib.IFlicManagerListenerImplementor.__IsEmpty,
                        (__v) => SetEventListener ((global::IO.Telrivo.Poiclib.IFlicManagerListener?) null),
                        (__v) => __v.OnFoundUnknownButtonHandler -= value);
            }
        }

        /// <summary>
        /// Follows the same pattern, using OnStartScanFailedHandler.
        /// </summary>
        public event EventHandler<StartScanFailedEventArgs> StartScanFailed {
            add {
                global::Java.Interop.EventHelper.AddEventHandler<global::IO.Telrivo.Poiclib.IFlicManagerListener, global::IO.Telrivo.Poiclib.IFlicManagerListenerImplementor>(
                        ref weak_implementor_SetEventListener_A2F0,
                        __CreateIFlicManagerListenerImplementor,
                        SetEventListener,
                        (__v) => __v.OnStartScanFailedHandler += value);
            }
            // Detaches from OnStartScanFailedHandler with the same empty-check rule.
            remove {
                global::Java.Interop.EventHelper.RemoveEventHandler<global::IO.Telrivo.Poiclib.IFlicManagerListener, global::IO.Telrivo.Poiclib.IFlicManagerListenerImplementor>(
                        ref weak_implementor_SetEventListener_A2F0,
                        global::IO.Telrivo.Poiclib.IFlicManagerListenerImplementor.__IsEmpty,
                        (__v) => SetEventListener ((global::IO.Telrivo.Poiclib.IFlicManagerListener?) null),
                        (__v) => __v.OnStartScanFailedHandler -= value);
            }
        }

        /// <summary>
        /// Factory given to EventHelper. It passes this manager to the new implementor and runs
        /// only when no live implementor is stored.
        /// </summary>
        IFlicManagerListenerImplementor? __CreateIFlicManagerListenerImplementor ()
        {
            return new IFlicManagerListenerImplementor (this);
        }

        /// <summary>
        /// Static and shared by every instance. It is tied to the JNI class name and managed type,
        /// and every __id key above is resolved through it.
        /// </summary>
        static readonly JniPeerMembers _members = new XAPeerMembers ("io/flic/poiclib/FlicManager", typeof (FlicManager));
    }
}
