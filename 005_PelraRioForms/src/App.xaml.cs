/*
 * Sets up the application at construction: initializes the tab and shadow libraries, then merges
 * one size-specific style dictionary into the app resources, chosen by platform and by screen
 * width in density-independent units.
 */
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelraRio.Forms
{
	public partial class App : Application
	{
		public App()
		{
			InitializeComponent();
			Sharpnado.Tabs.Initializer.Initialize(loggerEnable: false, debugLogEnable: false);
			Sharpnado.Shades.Initializer.Initialize(loggerEnable: false, debugLogEnable: false);
			LoadStyles();
		}
		private void LoadStyles()
		{
			switch (GetDeviceTypeSize())
			{
				case DeviceTypeSize.Small:
					dictionary.MergedDictionaries.Add(Styles.SmallDevicesStyle.SharedInstance);
					break;
				case DeviceTypeSize.Midsize:
					dictionary.MergedDictionaries.Add(Styles.MidsizeDevicesStyle.SharedInstance);
					break;
				case DeviceTypeSize.Regular:
				// Large, as well as Regular, lands here and gets the general style.
				default:
					dictionary.MergedDictionaries.Add(Styles.GeneralDevicesStyle.SharedInstance);
					break;
			}
		}

		public static DeviceTypeSize GetDeviceTypeSize()
		{
			DeviceTypeSize deviceTypeSize = DeviceTypeSize.Regular;
			MainThread.BeginInvokeOnMainThread(() =>
			{
				// Pixel width divided by density; e.g. Android 1080 px at density 2.75 gives about
				// 392.7, so Midsize; iOS never yields Midsize.
				double screenWith = DeviceDisplay.MainDisplayInfo.Width / DeviceDisplay.MainDisplayInfo.Density;
				if (DeviceInfo.Platform == DevicePlatform.iOS)
					deviceTypeSize = screenWith > 375 ? DeviceTypeSize.Large : DeviceTypeSize.Small;
				else if (DeviceInfo.Platform == DevicePlatform.Android)
					deviceTypeSize = screenWith > 415 ? DeviceTypeSize.Large : screenWith > 375 ? DeviceTypeSize.Midsize : DeviceTypeSize.Small;
			});
			return deviceTypeSize;
		}
	}
}
