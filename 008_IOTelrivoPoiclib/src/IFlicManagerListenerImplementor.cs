using System;
using Android.Runtime;
using Java.Interop;

namespace IO.Telrivo.Poiclib {
	/// <summary>
	/// The listener FlicManager's events hand to SetEventListener: each Java callback raises the
	/// matching event handler with the manager as sender.
	/// </summary>
	[global::Android.Runtime.Register ("mono/io/flic/poiclib/FlicManagerListenerImplementor")]
	internal sealed partial class IFlicManagerListenerImplementor : global::Java.Lang.Object, IFlicManagerListener {

		object sender;

		public IFlicManagerListenerImplementor (object sender)
			: base (
				global::Android.Runtime.JNIEnv.StartCreateInstance ("mono/io/flic/poiclib/FlicManagerListenerImplementor", "()V"),
				JniHandleOwnership.TransferLocalRef)
		{
			global::Android.Runtime.JNIEnv.FinishCreateInstance (((global::Java.Lang.Object) this).Handle, "()V");
			this.sender = sender;
		}

#pragma warning disable 0649
		public EventHandler? OnBdAddrRangeSyncFailedHandler;
#pragma warning restore 0649

		public void OnBdAddrRangeSyncFailed ()
		{
			var __h = OnBdAddrRangeSyncFailedHandler;
			if (__h != null)
				__h (sender, new EventArgs ());
		}

#pragma warning disable 0649
		public EventHandler<BluetoothStateChangeEventArgs>? OnBluetoothStateChangeHandler;
#pragma warning restore 0649

		public void OnBluetoothStateChange (int p0)
		{
			var __h = OnBluetoothStateChangeHandler;
			if (__h != null)
				__h (sender, new BluetoothStateChangeEventArgs (p0));
		}

#pragma warning disable 0649
		public EventHandler<DiscoverEventArgs>? OnDiscoverHandler;
#pragma warning restore 0649

		public void OnDiscover (string p0, int p1, bool p2, int p3)
		{
			var __h = OnDiscoverHandler;
			if (__h != null)
				__h (sender, new DiscoverEventArgs (p0, p1, p2, p3));
		}

#pragma warning disable 0649
		public EventHandler<FoundUnknownButtonEventArgs>? OnFoundUnknownButtonHandler;
#pragma warning restore 0649

		public void OnFoundUnknownButton (string p0, bool p1)
		{
			var __h = OnFoundUnknownButtonHandler;
			if (__h != null)
				__h (sender, new FoundUnknownButtonEventArgs (p0, p1));
		}

#pragma warning disable 0649
		public EventHandler<StartScanFailedEventArgs>? OnStartScanFailedHandler;
#pragma warning restore 0649

		/// <summary>
		/// The Java callback returns a boolean: with no handler it is false; otherwise the handlers
		/// see Handled set to true and what they leave in it is returned.
		/// </summary>
		public bool OnStartScanFailed ()
		{
			var __h = OnStartScanFailedHandler;
			if (__h == null)
				return false;
			var __e = new StartScanFailedEventArgs (true);
			__h (sender, __e);
			return __e.Handled;
		}

		/// <summary>
		/// True once no event has a handler left; the manager then clears its Java listener.
		/// </summary>
		internal static bool __IsEmpty (IFlicManagerListenerImplementor value)
		{
			return value.OnBdAddrRangeSyncFailedHandler == null && value.OnBluetoothStateChangeHandler == null && value.OnDiscoverHandler == null && value.OnFoundUnknownButtonHandler == null && value.OnStartScanFailedHandler == null;
		}
	}
}
