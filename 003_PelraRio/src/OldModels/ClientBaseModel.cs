namespace PelraRio.OldModels
{
	/// <summary>
	/// Client and device details that the request models below inherit and send along.
	/// </summary>
	public class ClientBaseModel
	{
		//Logger UserID for device
		public string LoggerUserID { get; set; }
		//App(Build) version
		public string AppVersion { get; set; }
		//Device brand
		public string DeviceBrand { get; set; }
		//Device model
		public string DeviceModel { get; set; }
		//OS type
		public string OSType { get; set; }
		//OS Version
		public string OSVersion { get; set; }
		//Protocol version
		public string ProtocolVersion { get; set; }
		//App name for logger @deprecated
		public object AppName { get; set; }
		//Short app version for logger @deprecated
		public object AppShortVersion { get; set; }
		//App build for logger @deprecated
		public object AppBuild { get; set; }
		//Notification token
		public string NotificationToken { get; set; }
	}
}
