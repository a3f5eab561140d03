/*
 * Finds devices by listening for JSON announcements on a UDP multicast group, connects to one of
 * them over a websocket, and exchanges data with it. After connecting, it registers for events and
 * asks for repeating data items 48 and 77. When the first reply arrives, it requests device
 * details. Incoming JSON is split by its top-level keys: data items update water temperature and
 * depth and are republished, waypoint events become catch waypoints in TripService, and device
 * details are saved. Waypoints saved elsewhere in the app go the other way through DropWaypoint.
 * StartService and StopService bracket the subscription and the connection.
 */
using JalvoTro.Shared;
using PelraRio.Common.Models.Messages;
using PelraRio.Common.ServiceDefinition;
using PelraRio.Common.ServiceDefinition.Devices;
using PelraRio.Common.Services.Trips;
using MvvmCross;
using MvvmCross.Plugin.Messenger;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Websocket.Client;

namespace PelraRio.Common.Services.Ralvitor;

public partial class RalvitorService : IRalvitorService
{
    #region Fields

    /// <summary>
    /// Stores the device to reconnect to. It is saved by Connect and ProcessDeviceResponse, cleared
    /// by DisconnectAndForget, and loaded by StartService.
    /// </summary>
    private IRalvitorDataService _ralvitorDataService;
    /// <summary>
    /// Resolved from the IoC container on first use, which is when the first waypoint event is
    /// imported.
    /// </summary>
    private readonly Lazy<TripService> _tripService = new Lazy<TripService>(() => Mvx.IoCProvider.Resolve<TripService>());

    private IDisposable? _reconnectUnsubscriber = null;
    private IDisposable? _disconnectUnsubscriber = null;
    private IDisposable? _messageUnsubscriber = null;
    /// <summary>
    /// Token for the WaypointSavedMessage subscription. It is held from StartService until
    /// StopService disposes it.
    /// </summary>
    private MvxSubscriptionToken? _token;

    /// <summary>
    /// Null until Connect creates it. OnDisconnect clears and disposes it after an exit or a
    /// user-requested close.
    /// </summary>
    private WebsocketClient? _wsClient;

    #region Mutex

    /// <summary>
    /// Static, so one lock covers every instance. It guards the _isScanning checks in StartScanning
    /// and StopScanning.
    /// </summary>
    private static readonly object _startStopLock = new object();

    #endregion Mutex

    #region Sensor Data

    private double? _waterTemp;
    /// <summary>
    /// Every assignment, including null, also stamps WaterTempTimestamp with the local time.
    /// </summary>
    public double? WaterTemp
    {
        get => _waterTemp;
        private set
        {
            _waterTemp = value;
            WaterTempTimestamp = DateTime.Now;
        }
    }
    public string? WaterTempUnits { get; private set; }

    private double? _waterDepth;
    /// <summary>
    /// Stamps WaterDepthTimestamp on every assignment, in the same way as WaterTemp.
    /// </summary>
    public double? WaterDepth
    {
        get => _waterDepth;
        private set
        {
            _waterDepth = value;
            WaterDepthTimestamp = DateTime.Now;
        }
    }
    
    public string WaterDepthUnits { get; private set; }

    public DateTime? WaterTempTimestamp { get; private set; }

    public DateTime? WaterDepthTimestamp { get; private set; }

    #endregion Sensor Data

    #endregion Field

    #region Service Definitions

    private IMvxMessenger _messenger;
    private UdpClient? _udpClient;
    
    #endregion Service Definitions

    #region Service State

    /// <summary>
    /// Makes repeated StartService or StopService calls return without doing anything.
    /// </summary>
    private bool _isStarted = false;
    /// <summary>
    /// Set under _startStopLock by StartScanning. DiscoverDevices clears it when its receive loop
    /// ends.
    /// </summary>
    private bool _isScanning = false;

    #endregion Service State

    #region Waypoints

    /// <summary>
    /// Sent as the id of outgoing waypoint events. ProcessEventElement imports incoming events only
    /// when they carry this same id.
    /// </summary>
    private int _waypointMessageTypeId = 6;
    /// <summary>
    /// Bumped before each send, so the first waypoint sent is named ZALDEVAN-1.
    /// </summary>
    private int _waypointId = 0;

    #endregion Waypoints

    #region Init

    public RalvitorService(IMvxMessenger messenger, IRalvitorDataService ralvitorDataService)
    {
        _messenger = messenger ?? throw new ArgumentNullException(nameof(messenger));
        _ralvitorDataService = ralvitorDataService ?? throw new ArgumentNullException(nameof(ralvitorDataService));
    }

    #endregion Init

    #region Service Life Cycle

    /// <summary>
    /// Subscribes to saved waypoints, then reconnects to the device stored by an earlier Connect,
    /// if there is one.
    /// </summary>
    public void StartService()
    {
        if (_isStarted) return;

        _isStarted = true;
        _token = _messenger.Subscribe<WaypointSavedMessage>(OnWaypointSaved, MvxReference.Weak);

        var device = _ralvitorDataService.LoadRalvitor();

        if(device != null)
        {
            Connect(device);
        }
    }

    /// <summary>
    /// When a device is connected, disconnecting also clears the stored device, so the next
    /// StartService finds nothing to reconnect to.
    /// </summary>
    public void StopService()
    {
        if (!_isStarted) return;

        _isStarted = false;
        DisconnectAndForget();            

        _token?.Dispose();
        _token = null;
    }

    private void ResetData()
    {
        // Each value is cleared before its timestamp because the value setters stamp the current
        // time. Reversing the order would leave a fresh timestamp on an empty reading.
        WaterDepth = null;
        WaterDepthTimestamp = null;
        WaterTemp = null;
        WaterTempTimestamp = null;
    }

    #endregion Service Life Cycle

    #region Discovery

    public void StartScanning()
    {
        lock(_startStopLock)
        {
            if (_isScanning) return;
            _isScanning = true;

            // Runs DiscoverDevices on the thread pool. A second StartScanning call returns early
            // until that loop ends and clears the flag.
            Task.Run(() => DiscoverDevices());            
        }
    }

    /// <summary>
    /// Closing the client makes the blocking Receive in DiscoverDevices throw. That catch ends the
    /// loop and clears _isScanning. Any exception raised while closing is ignored.
    /// </summary>
    public void StopScanning()
    {
        lock (_startStopLock)
        {
            if (!_isScanning) return;

            try
            {
                _udpClient?.Close();
            }
            catch (Exception)
            {
            }
        }
    }
    
    /// <summary>
    /// Starts each run with an empty device list, so duplicates are suppressed only within a single
    /// scan. The loop exits only when Receive throws.
    /// </summary>
    private void DiscoverDevices()
    {
        List<RalvitorDeviceDetails> deviceList = new List<RalvitorDeviceDetails>();

        _udpClient = new UdpClient();
        // Listens on port 2052 on every local address, then joins the multicast group parsed
        // below.
        IPEndPoint ip = new IPEndPoint(IPAddress.Any, 2052);
        _udpClient.Client.Bind(ip);
        IPAddress gr_adres = IPAddress.Parse("239.2.1.1");
        _udpClient.JoinMulticastGroup(gr_adres);

        while (true)
        {
            byte[] t;

            try
            {
                // Blocks until a datagram arrives and overwrites ip with the sender's endpoint.
                t = _udpClient.Receive(ref ip);
            }
            catch (Exception)
            {
                _udpClient = null;
                _isScanning = false;
                return;
            }

            if (t == null || t.Length == 0)
                continue;

            var str = System.Text.Encoding.ASCII.GetString(t);
            // Packets that are not valid discovery JSON are skipped.
            MFD mfd;
            try
            {
                mfd = JsonConvert.DeserializeObject<MFD>(str);
            }
            catch (Exception)
            {
                continue;
            }
            // An announcement that parses to null or lists no services is skipped.
            if (mfd?.Services == null)
                continue;
            var deviceInfo = $"MFD: {mfd.Name}\tModel: {mfd.Model}\tIP: {mfd.IP}";

            for (uint k = 0; k < mfd.Services.Count(); ++k)
            {
                var service = mfd.Services[k];
                var serviceInfo = $"\tService {k}: {mfd.Services[k].Service}\tVersion: {mfd.Services[k].Version}\tPort: {mfd.Services[k].Port}";

                // Only services on port 2053 become device entries. The unit's other services are
                // passed over.
                if(service.Port == 2053)
                {
                    RalvitorDeviceDetails deviceDetails = new RalvitorDeviceDetails()
                    {
                        DeviceName = mfd.Name,
                        DeviceModel = mfd.Model,
                        IpAddress = mfd.IP,
                        Port = service.Port,
                        Service = service.Service,
                        Version = service.Version,
                        ConnectionStatus = DeviceStatusMessage.StatusEnum.Discovered
                    };
                    // A unit that announces again with the same IP and model is neither added nor
                    // republished, so repeated announcements from one unit yield one Discovered
                    // message per scan.
                    if (!deviceList.Any(d => deviceDetails.IpAddress == d.IpAddress && deviceDetails.DeviceModel == d.DeviceModel))
                    {
                        deviceList.Add(deviceDetails);
                        PublishDeviceStatusMessage(deviceDetails);
                    }
                }
            }
        }
    }

    #endregion Discovery

    #region Connection Methods

    /// <summary>
    /// Null while nothing is connected. Connection handlers change its ConnectionStatus in place
    /// and republish it.
    /// </summary>
    public RalvitorDeviceDetails CurrentDevice { get; private set; }

    /// <summary>
    /// Tears down any current connection, stores this device as the one to reconnect to, and marks
    /// it Connecting. It becomes Connected only when OnMessageReceived sees the first message.
    /// </summary>
    public void Connect(RalvitorDeviceDetails device)
    {
        if (device == null) return;

        DisconnectAndForget();       

        CurrentDevice = device;
        _ralvitorDataService.SaveRalvitor(device);

        CurrentDevice.ConnectionStatus = DeviceStatusMessage.StatusEnum.Connecting;

        var alive = new System.Threading.ManualResetEvent(false);

        var url = $"ws://{device.IpAddress}:{device.Port}";
        var uri = new Uri(url);

        _wsClient = new WebsocketClient(uri, (Func<System.Net.WebSockets.ClientWebSocket>)null);

        // Websocket.Client treats 30 seconds without any incoming message as a lost connection and
        // reconnects.
        _wsClient.ReconnectTimeout = TimeSpan.FromSeconds(30);

        _wsClient.ReconnectionHappened.Subscribe(OnReconnect);

        _wsClient.DisconnectionHappened.Subscribe(OnDisconnect);

        _wsClient.MessageReceived.Subscribe(OnMessageReceived);

        // Throws to the caller if the first connection attempt fails, in which case the sends
        // below are never reached.
        _wsClient.StartOrFail();

        // Three requests are queued in this order: event registration, repeating requests for data
        // items 48 and 77 (which ProcessDataElement reads), and then the registration request.
        _wsClient.Send("{\"EventReg\":[5,6]} ");

        _wsClient.Send("{\"DataReq\":[{\"id\":48,\"repeat\":true,\"inst\":0}, {\"id\":77,\"repeat\":true,\"inst\":0}]} ");

        _wsClient.Send("{ \"RegistrationReq\":true}");

        PublishDeviceStatusMessage(CurrentDevice);
    }

    /// <summary>
    /// Always stops any scan and clears the sensor readings, even when nothing is connected.
    /// </summary>
    public void DisconnectAndForget()
    {
        StopScanning();
        ResetData();

        if (CurrentDevice != null && _wsClient != null)
        {
            var prevDevice = CurrentDevice;
            // CurrentDevice is cleared before Stop. If OnDisconnect runs for this close, it finds
            // no device and publishes no Disconnected status after the Disconnecting one.
            CurrentDevice = null;
            prevDevice.ConnectionStatus = DeviceStatusMessage.StatusEnum.Disconnecting;
            
            PublishDeviceStatusMessage(prevDevice);
            _wsClient.Stop(System.Net.WebSockets.WebSocketCloseStatus.NormalClosure, "User-initiated disconnect");

            // Clear the last-connect data
            _ralvitorDataService.ClearRalvitor();
        }
    }

    /// <summary>
    /// Connects to a bare address on port 2053. ProcessDeviceResponse later fills in the name,
    /// model and serial.
    /// </summary>
    public void Connect(string ipAddress)
    {
        DisconnectAndForget();

        var device = new RalvitorDeviceDetails()
        {
            IpAddress = ipAddress,
            Port = 2053
        };

        Connect(device);
    }


    /// <summary>
    /// The initial connection is skipped because OnMessageReceived marks the device Connected when
    /// the first message arrives. Later reconnects publish Connected here.
    /// </summary>
    private void OnReconnect(ReconnectionInfo info)
    {
        if (info.Type == ReconnectionType.Initial) return;
        CurrentDevice.ConnectionStatus = DeviceStatusMessage.StatusEnum.Connected;
        PublishDeviceStatusMessage(CurrentDevice);
    }

    /// <summary>
    /// Only an exit or a user-requested close disposes and forgets the client. Other disconnection
    /// types keep it so that Websocket.Client can reconnect it.
    /// </summary>
    private void OnDisconnect(DisconnectionInfo info)
    {
        _reconnectUnsubscriber?.Dispose();
        _reconnectUnsubscriber = null;

        _disconnectUnsubscriber?.Dispose();
        _disconnectUnsubscriber = null;

        _messageUnsubscriber?.Dispose();
        _messageUnsubscriber = null;

        if (info.Type == DisconnectionType.Exit || info.Type == DisconnectionType.ByUser)
        {
            var prevClient = _wsClient;
            _wsClient = null;
            prevClient?.Dispose();
        }

        if (CurrentDevice != null)
        {
            CurrentDevice.ConnectionStatus = DeviceStatusMessage.StatusEnum.Disconnected;
            PublishDeviceStatusMessage(CurrentDevice);
        }
    }

    /// <summary>
    /// The message is processed before the status check. The first message of a connection is
    /// therefore both handled and used to switch Connecting to Connected and request device
    /// details.
    /// </summary>
    private void OnMessageReceived(ResponseMessage msg)
    {
        ProcessMessage(msg);

        if (CurrentDevice?.ConnectionStatus == DeviceStatusMessage.StatusEnum.Connecting)
        {
            CurrentDevice.ConnectionStatus = DeviceStatusMessage.StatusEnum.Connected;
            PublishDeviceStatusMessage(CurrentDevice);
            RequestDeviceInfo();
        }
    }

    #endregion Connection Methods

    #region Message Handlers

    /// <summary>
    /// A message may carry several top-level keys, and each one present is handled in the order
    /// below. Any exception that escapes, such as from text that is not a JSON object, is dropped
    /// without logging.
    /// </summary>
    private void ProcessMessage(ResponseMessage msg)
    {
        try
        {
            var msgObj = Newtonsoft.Json.Linq.JObject.Parse(msg.Text);
            var registrationMessages = msgObj.ContainsKey("Registration");
            var dataMessages = msgObj.ContainsKey("Data");
            var eventMessages = msgObj.ContainsKey("EventSet");
            var deviceMessages = msgObj.ContainsKey("Device");

            if(registrationMessages)
            {
                ProcessRegistration(msgObj);
            }

            if (dataMessages)
            {
                ProcessDataMessage(msgObj);
            }

            if(eventMessages)
            {
                ProcessEventMessage(msgObj);
            }

            if(deviceMessages)
            {
                ProcessDeviceResponse(msgObj);
            }
        }
        catch (Exception)
        {
        }
    }

    private void ProcessEventMessage(Newtonsoft.Json.Linq.JObject msgObj)
    {
        // Each EventSet element is handled separately, so a failing element is logged and the rest
        // still run.
        var dataElementList = msgObj["EventSet"].AsEnumerable();

        foreach (var dataElement in dataElementList)
        {
            ProcessEventElement(dataElement);
            
        }

    }
    /// <summary>
    /// Accepts only events with id 6 and records their position as a catch waypoint tagged with the
    /// Ralvitor source. OnWaypointSaved checks that tag, so the waypoint is not sent back to the
    /// device.
    /// </summary>
    private void ProcessEventElement(Newtonsoft.Json.Linq.JToken data)
    {
        try
        {
            var id = data["id"].ToString();

            if (id != "6") return;

            decimal latitude = Convert.ToDecimal(data["latitude"]);
            decimal longitude = Convert.ToDecimal(data["longitude"]);
            string waypointName = data["wpName"].ToString();

            // Waypoints this app sent carry the ZALDEVAN prefix. They are skipped so they do not
            // come back as new catches.
            if (waypointName.StartsWith("ZALDEVAN")) return;

            _tripService.Value?.MarkWaypoint(latitude, longitude,
                WaypointType.Catch, source: WaypointSource.Ralvitor);
        }
        catch(Exception e)
        {
            LoggingService.LogException(e, "Failed to process event element.");
        }
    }

    private void ProcessDataMessage(Newtonsoft.Json.Linq.JObject msgObj)
    {
        var dataElementList = msgObj["Data"].AsEnumerable();

        foreach (var dataElement in dataElementList)
        {
            ProcessDataElement(dataElement);
        }

    }

    /// <summary>
    /// Skips elements marked invalid, and both ids are compared as strings. valStr is parsed with
    /// the invariant culture, so 58.5 reads as 58.5 under any device locale. Units are fixed at F
    /// and ft, and each stored value is set before its message is published.
    /// </summary>
    private void ProcessDataElement(Newtonsoft.Json.Linq.JToken data)
    {
        try
        {
            var id = data["id"].ToString();
            var valid = Convert.ToBoolean(data["valid"]);

            if (!valid) return;

            if(id == "48") // 48 = Water temperature
            {
                var temp = Convert.ToDouble(data["valStr"].ToString(), CultureInfo.InvariantCulture);
                var unit = "F";

                WaterTemperatureMessage tempMsg = new WaterTemperatureMessage(this, temp, unit);
                WaterTemp = temp;
                WaterTempUnits = unit;                

                _messenger.Publish(tempMsg);
            }

            if (id == "77")
            {
                var depth = Convert.ToDouble(data["valStr"].ToString(), CultureInfo.InvariantCulture);
                var unit = "ft";

                WaterDepthMessage waterDepthMsg = new WaterDepthMessage(this, depth, unit);
                WaterDepth = depth;
                WaterDepthUnits = unit;

                _messenger.Publish(waterDepthMsg);
            }

        }
        catch(Exception e)
        {
            LoggingService.LogException(e, "Failed to process data element.");
        }
        
    }

    private void ProcessRegistration(Newtonsoft.Json.Linq.JObject msgObj)
    {
    }

    #endregion Message Handlers

    #region Device Info

    /// <summary>
    /// With default Newtonsoft settings this serializes to an object whose DeviceReq key is true.
    /// </summary>
    private class DeviceRequestMessage
    {
        public bool DeviceReq { get; set; } = true;
    }
    /// <summary>
    /// Called from OnMessageReceived on the first message of a connection.
    /// </summary>
    private void RequestDeviceInfo()
    {
        _wsClient.Send(JsonConvert.SerializeObject(new DeviceRequestMessage()));
    }

    /// <summary>
    /// Returns early when no device is current. Otherwise it copies Model, Name and Serial (null
    /// when a key is absent), saves the device again, logs it and publishes Connected.
    /// </summary>
    private void ProcessDeviceResponse(Newtonsoft.Json.Linq.JObject msg)
    {
        if (CurrentDevice == null) return;

        var device = msg["Device"];
        

        CurrentDevice.DeviceModel = device["Model"]?.ToString();
        CurrentDevice.DeviceName = device["Name"]?.ToString();
        CurrentDevice.Identifier = device["Serial"]?.ToString();

        _ralvitorDataService.SaveRalvitor(CurrentDevice);

        var dimensions = new Dictionary<string, string>()
        {
            { "DeviceName" , CurrentDevice.DeviceName },
            { "DeviceModel" , CurrentDevice.DeviceModel },
            { "Identifier" , CurrentDevice.Identifier }
        };

        LoggingService.LogEvent("RalvitorDeviceIdentified", null, dimensions);
        _messenger.Publish(new DeviceStatusMessage(this, DeviceType.Ralvitor, DeviceStatusMessage.StatusEnum.Connected, CurrentDevice, DeviceStatusMessage.ReasonEnum.ConnectionChange));
    }

    #endregion Device Info

    #region Waypoint Methods

    /// <summary>
    /// For example, with _waypointId 3 the name is ZALDEVAN-3; this prefix is what import filters
    /// on.
    /// </summary>
    private string WaypointName => $"ZALDEVAN-{_waypointId}";

    // iconId is dependent on device, but 2 seems to be the default flag (https://www.naviop.com/int/documents/nmea_api_reference.pdf).
    private class AddWaypointMessage
    {
        /// <summary>
        /// Serializes to an object with an EventSet array, the same key that ProcessEventMessage
        /// reads from incoming messages.
        /// </summary>
        public EventSetData[]? EventSet { get; set; }
    }

    // color and notify are potentially dependent on device.
    private class EventSetData
    {
        /// <summary>
        /// The lower-case names are deliberate: Newtonsoft writes property names as they stand, and
        /// these become the JSON keys sent to the device.
        /// </summary>
        public int id { get; set; }
        public decimal latitude { get; set; }
        public decimal longitude { get; set; }
        public string? wpName { get; set; }
        public int displayMode { get; set; }
        public bool notify { get; set; }
        public int iconId { get; set; }
        public int colorId { get; set; }
    }

    /// <summary>
    /// Passes each newly created waypoint on to the connected unit, except the ones the unit itself
    /// reported.
    /// </summary>
    private void OnWaypointSaved(WaypointSavedMessage message)
    {
        var waypoint = message.Waypoint;
        // Only newly created waypoints pass. Waypoints that came from the device are skipped,
        // which keeps ProcessEventElement's imports from being sent back.
        if (!message.IsCreate || waypoint == null || waypoint.WaypointSource == (int)WaypointSource.Ralvitor) return;

        DropWaypoint(waypoint.Latitude, waypoint.Longitude, waypoint.WaypointType);
    }

    /// <summary>
    /// Does nothing without a client, and the counter is bumped only after that check, so the third
    /// waypoint actually sent is named ZALDEVAN-3. The message is a one-element EventSet with the
    /// waypoint-event id, icon 2, color 3 and notify set.
    /// </summary>
    public void DropWaypoint(decimal latitude, decimal longitude, WaypointType waypointType)
    {
        if (_wsClient == null) return;

        _waypointId++;

        int ralvitorWaypointIconId = 2; // DEFAULT

        var msg = new AddWaypointMessage()
        {
            EventSet = new EventSetData[1]
            {
                new EventSetData()
                {
                    id = _waypointMessageTypeId,
                    wpName = WaypointName,
                    iconId = ralvitorWaypointIconId,
                    colorId = 3,
                    latitude = latitude,
                    longitude = longitude,
                    notify = true,
                    displayMode = 1
                }
            }
        };

        var jsonMessage = JsonConvert.SerializeObject(msg);

        _wsClient.Send(jsonMessage);
    }

    #endregion Waypoint Methods

    #region Messaging

    /// <summary>
    /// Publishes the device's current ConnectionStatus, always with the ConnectionChange reason.
    /// </summary>
    private void PublishDeviceStatusMessage(RalvitorDeviceDetails deviceDetails)
    {
        DeviceStatusMessage msg = new DeviceStatusMessage(this, DeviceType.Ralvitor, 
            deviceDetails.ConnectionStatus, deviceDetails, DeviceStatusMessage.ReasonEnum.ConnectionChange);

        _messenger.Publish(msg);
    }
    #endregion Messaging
}
