/*
 * Wraps one Android BLE device's GATT connection in awaitable tasks. Each operation stores a fresh
 * TaskCompletionSource in a field, starts the platform call and awaits that source, which the
 * matching BluetoothGattCallback override completes with a result or with a
 * BluetoothGattException. Reads, writes, descriptor access, notification setup and MTU requests
 * share one async lock, so each callback completes the source of the single request in flight.
 * ConnectAsync must run first: it opens a new BluetoothGatt, creates the drop token that the GATT
 * waits are linked to, and resets the discovery state. DiscoverServices should follow before any
 * characteristic is looked up. When the link drops, that token is cancelled and pending waits end
 * with an OperationCanceledException, while bonding and unbonding listen for the system bond-state
 * broadcast through a private receiver filtered by device address.
 */
using Android.Bluetooth;
using PelraRio;
using Nito.AsyncEx;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using Application = Android.App.Application;
using Debug = System.Diagnostics.Debug;

namespace LorveNex.Droid.Bluetooth
{
    public abstract class BluetoothLEDevice : BluetoothGattCallback
    {
        protected readonly BluetoothDevice _device;
        /// <summary>
        /// Fetched from the application context on every access; State and IsConnected both ask it
        /// for the GATT profile state of _device.
        /// </summary>
        private BluetoothManager _manager => (BluetoothManager)Application.Context.GetSystemService(Android.Content.Context.BluetoothService);
        /// <summary>
        /// Comes from the system Bluetooth manager rather than from the callbacks, so ConnectAsync
        /// and DisconnectAsync use it to skip work when the link is already in the wanted state.
        /// </summary>
        public ProfileState State => _manager.GetConnectionState(_device, ProfileType.Gatt);

        /// <summary>
        /// Replaced by each ConnectAsync, which closes any previous object first; the disconnect
        /// callback and DisconnectAsync close it but leave the reference in place.
        /// </summary>
        protected BluetoothGatt _gatt;
        /// <summary>
        /// Set only while a ConnectAsync wait is running; the connection callback completes it on
        /// Connected and faults it on Disconnected, and does nothing while it is null.
        /// </summary>
        private TaskCompletionSource<bool> _connectTcs;
        /// <summary>
        /// Cancelled when the link drops, and linked into every pending wait so those waits end
        /// instead of hanging. Created only by ConnectAsync, so any other operation except
        /// DisconnectAsync called before a first connect fails on a null token source.
        /// </summary>
        private CancellationTokenSource _disconnectedCts;
        private TaskCompletionSource<bool> _disconnectTcs;
        /// <summary>
        /// Kept after success so later DiscoverServices calls return at once; ConnectAsync resets
        /// it to null, and a faulted one is replaced on the next call.
        /// </summary>
        private TaskCompletionSource<bool> _servicesDiscoveredTcs;
        private TaskCompletionSource<bool> _requestMtuTcs;
        /// <summary>
        /// Holds the characteristic object passed to OnCharacteristicRead, from which callers take
        /// the read value.
        /// </summary>
        private TaskCompletionSource<BluetoothGattCharacteristic> _characteristicReadTcs;
        private TaskCompletionSource<bool> _characteristicWriteTcs;
        /// <summary>
        /// Shared by ReadDescriptor and WriteDescriptor because both callbacks end in
        /// DescriptorCallback; the shared lock keeps the two from overlapping.
        /// </summary>
        private TaskCompletionSource<BluetoothGattDescriptor> _descriptorTcs;

        /// <summary>
        /// Raised from the GATT callback, with true on Connected and false on Disconnected, after
        /// the pending tasks for that change have been completed.
        /// </summary>
        public event EventHandler<bool> ConnectionStateChanged;
        /// <summary>
        /// Uses the same system query as State, but answers false instead of throwing when the
        /// manager or device is missing.
        /// </summary>
        public bool IsConnected
        {
            get
            {
                if (_manager == null || _device == null)
                    return false;

                return _manager.GetConnectionState(_device, ProfileType.Gatt) == ProfileState.Connected;
            }
        }

        /// <summary>
        /// Default ATT MTU; it changes only in OnMtuChanged after a successful negotiation, and
        /// ConnectAsync does not reset it.
        /// </summary>
        protected int Mtu { get; private set; } = 23;
        /// <summary>
        /// Filled by OnServicesDiscovered and keyed by service UUID; a later discovery overwrites
        /// entries with the same UUID and leaves the others.
        /// </summary>
        protected Dictionary<Java.Util.UUID, BluetoothGattService> Services = new Dictionary<Java.Util.UUID, BluetoothGattService>();

        /// <summary>
        /// A set of characteristics which we are currently not waiting for after calling WriteCharacteristic
        /// This avoids a bug where a characteristic might be written twice in a row with the writeWithoutResponse flag set to false, which
        /// would usually never result in a response
        /// </summary>
        private HashSet<(Java.Util.UUID serviceUuid, Java.Util.UUID characteristicUuid)> _nonWaitingCharacteristics;

        private AsyncLock _connectLock = new AsyncLock();
        private AsyncLock _disconnectLock = new AsyncLock();
        private AsyncLock _discoverServicesLock = new AsyncLock();
        /// <summary>
        /// Serialises reads, writes, descriptor access, notification setup and MTU requests, so
        /// each GATT callback completes the source of the one request in flight. Connect,
        /// disconnect and discovery have their own locks and can overlap with these.
        /// </summary>
        private AsyncLock _readWriteLock = new AsyncLock();
                
        /// <summary>
        /// The instance is its own GATT callback: ConnectAsync passes this to ConnectGatt, so the
        /// overrides below receive the events for the connection.
        /// </summary>
        protected BluetoothLEDevice(BluetoothDevice device) : base()
        {
            _device = device;
        }

        /// <summary>
        /// Opens a new GATT client and waits until the connection callback reports Connected; a
        /// Disconnected report faults the wait with a BluetoothGattException carrying the status.
        /// </summary>
        public virtual async Task ConnectAsync(CancellationToken cancelToken)
        {
            using (await _connectLock.LockAsync(cancelToken))
            {
                // Returns without touching _gatt, _disconnectedCts or the discovery state when the
                // system already reports a connection.
                if (State == ProfileState.Connected)
                {
                    //già connesso
                    return;
                }

                // Created before ConnectGatt so that a callback arriving straight away finds it.
                _connectTcs = new TaskCompletionSource<bool>();

                // Each attempt uses a fresh client, so the previous one is released first.
                if (_gatt != null)
                {
                    _gatt.Close();
                    _gatt = null;
                }

                // A new token is needed per connection, since the previous one may already be
                // cancelled by an earlier drop and would end every new wait at once.
                _disconnectedCts = new CancellationTokenSource();
                // The new GATT object has its services discovered anew.
                _servicesDiscoveredTcs = null;
                // autoConnect false asks for a direct connection attempt, and the LE transport
                // keeps the link on Bluetooth Low Energy even for dual-mode devices.
                _gatt = _device.ConnectGatt(Application.Context, false, this, BluetoothTransports.Le);

                try
                {
                    // Only the caller's token is linked here; a failed connect arrives as the
                    // faulted source instead.
                    await _connectTcs.Task.WaitAsync(cancelToken);
                    // The no-wait bookkeeping starts empty after each successful connection,
                    // matching the fresh characteristic objects of the new client.
                    _nonWaitingCharacteristics = new HashSet<(Java.Util.UUID serviceUuid, Java.Util.UUID characteristicUuid)>();
                }
                catch (Exception)
                {
                    // On cancellation or a failed connect, the half-open client is disconnected
                    // and closed before the exception propagates, so the system stops trying to
                    // connect.
                    _gatt.Disconnect();
                    _gatt.Close();
                    throw;
                }
                finally
                {
                    // Cleared on every path so a later connection callback finds no source to
                    // complete.
                    _connectTcs = null;
                }
            }
        }

        /// <summary>
        /// Task will also complete if the device becomes disconnected while waiting to be disconnected
        /// </summary>
        public async Task DisconnectAsync(CancellationToken cancelToken)
        {
            // Falls back to the caller's token alone when no connection was ever made; otherwise a
            // drop cancels both the lock wait and the callback wait.
            var linkedTcs = CancellationTokenSource.CreateLinkedTokenSource(_disconnectedCts?.Token ?? CancellationToken.None, cancelToken);

            using (await _disconnectLock.LockAsync(linkedTcs.Token))
            {
                // Checked after the lock is taken, so a second caller queued behind the first
                // returns here once the first has finished.
                if (State == ProfileState.Disconnected)
                {
                    //già disconnesso
                    return;
                }

                // Set before Disconnect is called so the callback cannot arrive ahead of it.
                _disconnectTcs = new TaskCompletionSource<bool>();
                _gatt.Disconnect();

                try
                {
                    // Cancellation from either the caller or a drop is swallowed, so the method
                    // returns normally and still closes the client below.
                    await _disconnectTcs.Task.WaitAsync(linkedTcs.Token);
                }
                catch (OperationCanceledException)
                {
                }
                finally
                {
                    _disconnectTcs = null;
                    // The client is closed whether or not the callback arrived; ConnectAsync opens
                    // a new one rather than reusing it.
                    _gatt.Close();
                }
            }
        }

        /// <summary>
        /// Find all services and their characteristics
        /// </summary>
        public async Task DiscoverServices(CancellationToken cancelToken)
        {
            // Linked to the drop token, so a disconnect ends both the lock wait and the discovery
            // wait; a prior ConnectAsync is needed for that token.
            var linkedTcs = CancellationTokenSource.CreateLinkedTokenSource(_disconnectedCts.Token, cancelToken);

            using (await _discoverServicesLock.LockAsync(linkedTcs.Token))
            {
                // Discovery runs once per client: a completed source means the client's service
                // list and Services are already filled.
                if (_servicesDiscoveredTcs?.Task.Status == TaskStatus.RanToCompletion)
                {
                    return;
                }

                // A source still pending, for example one left by a caller whose wait was
                // cancelled, is awaited again rather than restarted; only a missing or faulted
                // source starts a new discovery.
                if (_servicesDiscoveredTcs == null || _servicesDiscoveredTcs.Task.IsFaulted)
                {
                    _servicesDiscoveredTcs = new TaskCompletionSource<bool>();

                    if (!IsConnected)
                    {
                        throw new BluetoothException("Tracker not connected");
                    }

                    // The outcome arrives in OnServicesDiscovered.
                    _gatt.DiscoverServices();
                }

                // The lock is held across this wait, so queued callers then see the completed
                // source and return at the check above.
                await _servicesDiscoveredTcs.Task.WaitAsync(linkedTcs.Token);
            }            
        }

        /// <summary>
        /// Resolves the characteristic on the current client, throwing BluetoothException if it is
        /// missing, then issues a read.
        /// </summary>
        protected Task<BluetoothGattCharacteristic> ReadCharacteristic(Java.Util.UUID serviceUuid, Java.Util.UUID characteristicUuid, CancellationToken cancelToken)
        {
            var characteristic = GetCharacteristic(serviceUuid, characteristicUuid);
            return characteristic == null ? Task.FromResult<BluetoothGattCharacteristic>(null) : ReadCharacteristic(characteristic, cancelToken);
        }

        /// <summary>
        /// Resolves to the characteristic object handed to OnCharacteristicRead; fails with a
        /// null-status BluetoothGattException when the client refuses to start the read, or with
        /// the callback's status.
        /// </summary>
        private async Task<BluetoothGattCharacteristic> ReadCharacteristic(BluetoothGattCharacteristic characteristic, CancellationToken cancelToken)
        {
            var linkedTcs = CancellationTokenSource.CreateLinkedTokenSource(_disconnectedCts.Token, cancelToken);
            using (await _readWriteLock.LockAsync(linkedTcs.Token))
            {
                _characteristicReadTcs = new TaskCompletionSource<BluetoothGattCharacteristic>();


                // A false return means the request was not queued and no callback will come, so
                // the method throws instead of waiting.
                if (!_gatt.ReadCharacteristic(characteristic))
                {
                    throw new BluetoothGattException(null);
                }

                return await _characteristicReadTcs.Task.WaitAsync(linkedTcs.Token);
            }
        }


        /// <summary>
        /// Writes with the characteristic's current WriteType, which
        /// WriteCharacteristicWithoutWaiting may have switched to NoResponse on this client.
        /// </summary>
        protected Task<bool> WriteCharacteristic(Java.Util.UUID serviceUuid, Java.Util.UUID characteristicUuid, byte[] value, CancellationToken cancelToken)
        {
            var characteristic = GetCharacteristic(serviceUuid, characteristicUuid);
            characteristic.SetValue(value);
            return WriteCharacteristic(characteristic, cancelToken);
        }

        /// <summary>
        /// Stores the value as four little-endian bytes at offset 0 of the characteristic's value;
        /// for example, 258 gives 02 01 00 00.
        /// </summary>
        protected Task<bool> WriteCharacteristic(Java.Util.UUID serviceUuid, Java.Util.UUID characteristicUuid, int value, CancellationToken cancelToken)
        {
            var characteristic = GetCharacteristic(serviceUuid, characteristicUuid);
            characteristic.SetValue(value, GattFormat.Uint32, 0);
            return WriteCharacteristic(characteristic, cancelToken);
        }

        /// <summary>
        /// Same as the int overload but with two bytes; for example, 258 gives 02 01.
        /// </summary>
        protected Task<bool> WriteCharacteristic(Java.Util.UUID serviceUuid, Java.Util.UUID characteristicUuid, short value, CancellationToken cancelToken)
        {
            var characteristic = GetCharacteristic(serviceUuid, characteristicUuid);
            characteristic.SetValue(value, GattFormat.Uint16, 0);
            return WriteCharacteristic(characteristic, cancelToken);
        }

        /// <summary>
        /// Stores the bytes on the descriptor first, and a refused SetValue throws before any
        /// request is sent.
        /// </summary>
        protected Task WriteDescriptor(Java.Util.UUID serviceUuid, Java.Util.UUID characteristicUuid, Java.Util.UUID descriptorUuid, byte[] value, CancellationToken cancelToken)
        {
            var descriptor = GetDescriptor(serviceUuid, characteristicUuid, descriptorUuid);
            if (!descriptor.SetValue(value))
            {
                throw new BluetoothException($"Unable to write to service {serviceUuid} + characteristic {characteristicUuid} + descriptor {descriptorUuid}");
            }
            return WriteDescriptor(descriptor, cancelToken);
        }

        /// <summary>
        /// Throws instead of returning null when the service or characteristic is absent, which is
        /// also the case before discovery has run on this client.
        /// </summary>
        private BluetoothGattCharacteristic GetCharacteristic(Java.Util.UUID serviceUuid, Java.Util.UUID characteristicUuid)
        {
            var characteristic = _gatt.GetService(serviceUuid)?.GetCharacteristic(characteristicUuid);
            if (characteristic == null)
            {
                throw new BluetoothException($"Couldn't find service {serviceUuid} + characteristic {characteristicUuid}");
            }
            return characteristic;
        }

        /// <summary>
        /// Walks service, characteristic and descriptor in turn and throws if any step is missing.
        /// </summary>
        private BluetoothGattDescriptor GetDescriptor(Java.Util.UUID serviceUuid, Java.Util.UUID characteristicUuid, Java.Util.UUID descriptorUuid)
        {
            var descriptor = _gatt.GetService(serviceUuid)?.GetCharacteristic(characteristicUuid)?.GetDescriptor(descriptorUuid);
            if (descriptor == null)
            {
                throw new BluetoothException($"Couldn't find service {serviceUuid} + characteristic {characteristicUuid} + descriptor {descriptorUuid}");
            }
            return descriptor;
        }

        /// <summary>
        /// Waits for OnCharacteristicWrite: true on success, false when the client refuses to queue
        /// the write, and a BluetoothGattException on a failed status.
        /// </summary>
        private async Task<bool> WriteCharacteristic(BluetoothGattCharacteristic characteristic, CancellationToken cancelToken)
        {
            // Dropping the pair makes the next WriteCharacteristicWithoutWaiting on it set
            // NoResponse again and re-add it.
            if (_nonWaitingCharacteristics.Contains((characteristic.Service.Uuid, characteristic.Uuid)))
            {
                // The service and characteristic are waiting for this write to complete
                _nonWaitingCharacteristics.Remove((characteristic.Service.Uuid, characteristic.Uuid));
            }

            var linkedTcs = CancellationTokenSource.CreateLinkedTokenSource(_disconnectedCts.Token, cancelToken);
            using (await _readWriteLock.LockAsync(linkedTcs.Token))
            {
                _characteristicWriteTcs = new TaskCompletionSource<bool>();

                // Unlike reads, a refused request is reported as false rather than thrown.
                if (!_gatt.WriteCharacteristic(characteristic))
                {
                    return false;
                }

                return await _characteristicWriteTcs.Task.WaitAsync(linkedTcs.Token);
            }
        }

        /// <summary>
        /// Calling this method on the same characteristic twice in a row will result in the last write being immediately returned in the second call
        /// This can occur for example if there is a high latency connection and the fast write characteristic is written again before the previous write has been acknowledged
        /// </summary>
        /// <returns><c>true</c>, if the write was put into the stack, <c>false</c> otherwise.</returns>
        protected async Task<bool> WriteCharacteristicWithoutWaiting(Java.Util.UUID serviceUuid, Java.Util.UUID characteristicUuid, byte[] value, CancellationToken cancelToken)
        {
            // Takes the shared lock only long enough to queue the write; no source is created, so
            // nothing waits for a callback.
            var linkedTcs = CancellationTokenSource.CreateLinkedTokenSource(_disconnectedCts.Token, cancelToken);
            using (await _readWriteLock.LockAsync(linkedTcs.Token))
            {
                // A missing client, service or characteristic gives false instead of an exception.
                var characteristic = _gatt?.GetService(serviceUuid)?.GetCharacteristic(characteristicUuid);
                if (characteristic == null)
                    return false;

                // The first no-wait write to a pair since connect, or since a waiting write to it,
                // switches it to NoResponse; the set lets later calls skip that step.
                if (!_nonWaitingCharacteristics.Contains((serviceUuid, characteristicUuid)))
                {
                    characteristic.WriteType = GattWriteType.NoResponse;
                    _nonWaitingCharacteristics.Add((serviceUuid, characteristicUuid));
                }

                characteristic.SetValue(value);
                // Returns the client's own answer to queuing the write.
                return _gatt.WriteCharacteristic(characteristic);
            }
        }

        /// <summary>
        /// Only changes whether this client delivers notifications locally through
        /// OnCharacteristicChanged; the device itself is told through a write to the
        /// characteristic's configuration descriptor, which WriteDescriptor can send.
        /// </summary>
        private async Task SetCharacteristicNotification(BluetoothGattCharacteristic characteristic, bool enable, CancellationToken cancelToken)
        {
            var linkedTcs = CancellationTokenSource.CreateLinkedTokenSource(_disconnectedCts.Token, cancelToken);
            using (await _readWriteLock.LockAsync(linkedTcs.Token))
            {
                // No callback follows this call, so there is no source to await; it still takes
                // the lock to keep its place among the queued requests.
                if (!_gatt.SetCharacteristicNotification(characteristic, enable))
                {
                    throw new BluetoothGattException(null);
                }
            }
        }

        /// <summary>
        /// Resolves to the descriptor handed to OnDescriptorRead, and fails the same way as the
        /// characteristic read.
        /// </summary>
        protected async Task<BluetoothGattDescriptor> ReadDescriptor(BluetoothGattDescriptor descriptor, CancellationToken cancelToken)
        {
            var linkedTcs = CancellationTokenSource.CreateLinkedTokenSource(_disconnectedCts.Token, cancelToken);
            using (await _readWriteLock.LockAsync(linkedTcs.Token))
            {
                _descriptorTcs = new TaskCompletionSource<BluetoothGattDescriptor>();

                if (!_gatt.ReadDescriptor(descriptor))
                {
                    throw new BluetoothGattException(null);
                }

                return await _descriptorTcs.Task.WaitAsync(linkedTcs.Token);
            }
        }

        /// <summary>
        /// Resolves to the descriptor handed to OnDescriptorWrite; throws when the client refuses
        /// the request or the callback reports a failed status.
        /// </summary>
        private async Task<BluetoothGattDescriptor> WriteDescriptor(BluetoothGattDescriptor descriptor, CancellationToken cancelToken)
        {
           var linkedTcs = CancellationTokenSource.CreateLinkedTokenSource(_disconnectedCts.Token, cancelToken);
            using (await _readWriteLock.LockAsync(linkedTcs.Token))
            {
                _descriptorTcs = new TaskCompletionSource<BluetoothGattDescriptor>();

                if (!_gatt.WriteDescriptor(descriptor))
                {
                    throw new BluetoothGattException(null);
                }

                return await _descriptorTcs.Task.WaitAsync(linkedTcs.Token);
            }
        }



        /// <summary>
        /// Returns false when the client refuses the request or the callback reports a failure;
        /// after a true result the new size can be read from Mtu.
        /// </summary>
        protected async Task<bool> RequestMtu(int newMtu, CancellationToken cancelToken)
        {
            var linkedTcs = CancellationTokenSource.CreateLinkedTokenSource(_disconnectedCts.Token, cancelToken);
            using (await _readWriteLock.LockAsync(linkedTcs.Token))
            {
                _requestMtuTcs = new TaskCompletionSource<bool>();

                if (!_gatt.RequestMtu(newMtu))
                    return false;

                return await _requestMtuTcs.Task.WaitAsync(linkedTcs.Token);
            }
        }

        /// <summary>
        /// Note: Mtu = maximum complete characteristic size, not including 3-byte header
        /// Eg. 23 byte Mtu means we can send 20 bytes per message
        /// </summary>
        public override void OnMtuChanged(BluetoothGatt gatt, int mtu, GattStatus status)
        {
            // A failure completes the source with false rather than an exception, so RequestMtu
            // reports a rejected size as false.
            if (status == GattStatus.Success)
            {
                Mtu = mtu;
                _requestMtuTcs?.TrySetResult(true);
            }
            else
            {
                _requestMtuTcs?.TrySetResult(false);
            }
        }

        /// <summary>
        /// Only Connected and Disconnected are handled and intermediate states fall through; the
        /// status is used only to build the connect failure.
        /// </summary>
        public sealed override void OnConnectionStateChange(BluetoothGatt gatt, GattStatus status, ProfileState newState)
        {
            switch (newState)
            {
                case ProfileState.Connected:
                {
                    // Completes a pending ConnectAsync without checking the status.
                    _connectTcs?.TrySetResult(true);
                    ConnectionStateChanged?.Invoke(this, true);
                    break;
                }
                case ProfileState.Disconnected:
                {
                    // Cancel pending tasks
                    _connectTcs?.TrySetException(new BluetoothGattException(status));
                    // Cancelling the drop token ends every linked wait, including discovery,
                    // reads, writes and a DisconnectAsync still waiting for its lock.
                    _disconnectedCts?.Cancel();
                    // Lets a DisconnectAsync that is waiting for this callback finish normally.
                    _disconnectTcs?.TrySetResult(true);

                    // Close it since a new gatt connection will be created on reconnect
                    _gatt.Close();

                    ConnectionStateChanged?.Invoke(this, false);
                    break;
                }
            }            
        }

        /// <summary>
        /// Closes and forgets the client, and tolerates a null field.
        /// </summary>
        private void CleanupOnDisconnect()
        {
            _gatt?.Close();
            _gatt = null;            
        }

        public sealed override void OnServicesDiscovered(BluetoothGatt gatt, GattStatus status)
        {
            if (status == GattStatus.Success)
            {
                foreach (var service in _gatt.Services)
                {
                    Services[service.Uuid] = service;
                }

                // Completed only after Services is filled, so a returning DiscoverServices sees
                // the map populated.
                _servicesDiscoveredTcs?.TrySetResult(true);
            }
            else
            {
                // A faulted source makes the next DiscoverServices start a fresh discovery.
                _servicesDiscoveredTcs?.TrySetException(new BluetoothGattException(status));
            }
        }

        public sealed override void OnCharacteristicRead(BluetoothGatt gatt, BluetoothGattCharacteristic characteristic, GattStatus status)
        {
            if (status == GattStatus.Success)
            {
                _characteristicReadTcs?.TrySetResult(characteristic);
            }
            else
            {
                _characteristicReadTcs?.TrySetException(new BluetoothGattException(status));
            }
        }

        public sealed override void OnCharacteristicWrite(BluetoothGatt gatt, BluetoothGattCharacteristic characteristic, GattStatus status)
        {
            if (status == GattStatus.Success)
            {
                _characteristicWriteTcs?.TrySetResult(true);
            }
            else
            {
                _characteristicWriteTcs?.TrySetException(new BluetoothGattException(status));
            }
        }

        /// <summary>
        /// Subclasses receive notifications here; these bypass the lock and the pending sources.
        /// </summary>
        public abstract override void OnCharacteristicChanged(BluetoothGatt gatt, BluetoothGattCharacteristic characteristic);

        /// <summary>
        /// A single handler serves both descriptor callbacks, since the shared lock leaves at most
        /// one descriptor request using _descriptorTcs.
        /// </summary>
        private void DescriptorCallback(BluetoothGattDescriptor descriptor, GattStatus status)
        {
            if (status == GattStatus.Success)
            {
                _descriptorTcs?.TrySetResult(descriptor);
            }
            else
            {
                _descriptorTcs?.TrySetException(new BluetoothGattException(status));
            }
        }

        public sealed override void OnDescriptorRead(BluetoothGatt gatt, BluetoothGattDescriptor descriptor, GattStatus status)
        {
            DescriptorCallback(descriptor, status);
        }

        public sealed override void OnDescriptorWrite(BluetoothGatt gatt, BluetoothGattDescriptor descriptor, GattStatus status)
        {
            DescriptorCallback(descriptor, status);
        }

        /// <summary>
        /// Reads the bond state the system holds for this device, without waiting for any
        /// broadcast.
        /// </summary>
        public bool IsBonded()
        {
            return _device.BondState == Android.Bluetooth.Bond.Bonded;
        }

        /// <summary>
        /// Completes when the system reports Bonded for this address, and fails with
        /// BluetoothException when the state falls back to None.
        /// </summary>
        protected async Task Bond(CancellationToken cancelToken)
        {
            var bondedTcs = new TaskCompletionSource<bool>();
            var receiver = new BluetoothStatusBroadcastReceiver(_device.Address, bondedTcs, null);

            // Registered before CreateBond so a quick state change is not missed.
            Application.Context.RegisterReceiver(receiver, new Android.Content.IntentFilter(BluetoothDevice.ActionBondStateChanged));
            _device.CreateBond();

            try
            {
                // Only the caller's token ends this wait; a dropped link does not.
                await bondedTcs.Task.WaitAsync(cancelToken);
            }
            finally
            {
                // Unregistered on every path, including cancellation and failed bonding.
                Application.Context.UnregisterReceiver(receiver);
            }
        }

        /// <summary>
        /// Google has changed their design choices so much, they removed a method from the public Android API many many moons ago.
        /// This method uses reflection to call it anyway.
        /// Good job team Android, you should be proud of yourselves.
        /// </summary>
        protected async Task Unbond(CancellationToken cancelToken)
        {
            var unbondedTcs = new TaskCompletionSource<bool>();
            var receiver = new BluetoothStatusBroadcastReceiver(_device.Address, null, unbondedTcs);

            Application.Context.RegisterReceiver(receiver, new Android.Content.IntentFilter(BluetoothDevice.ActionBondStateChanged));

            // Looked up through the device's Java class; a null result means the method is not
            // present on this platform build.
            var removeBond = _device.Class.GetMethod("removeBond", null);

            try
            {
                // When the method is missing, the failure is logged and the call returns normally
                // without waiting.
                if (removeBond != null)
                {
                    removeBond.Invoke(_device, null);
                    // Completes when the receiver sees the bond state become None.
                    await unbondedTcs.Task.WaitAsync(cancelToken);
                }
                else
                {
                    LoggingService.LogException(new BluetoothException("Failed to find method for removeBond"));
                }

            }
            finally
            {
                Application.Context.UnregisterReceiver(receiver);
            }
        }

        /// <summary>
        /// Throws BluetoothException through GetCharacteristic when the current client does not
        /// know the characteristic.
        /// </summary>
        protected Task SetCharacteristicNotification(Java.Util.UUID serviceUuid, Java.Util.UUID characteristicUuid, bool enable, CancellationToken cancelToken)
        {
            var characteristic = GetCharacteristic(serviceUuid, characteristicUuid);
            return SetCharacteristicNotification(characteristic, enable, cancelToken);
        }

        /// <summary>
        /// Returns null rather than throwing before a client exists or when the service is absent.
        /// </summary>
        protected BluetoothGattService GetService(Java.Util.UUID uuid) => _gatt?.GetService(uuid);

        /// <summary>
        /// Turns bond-state broadcasts for one device address into task completions; either source
        /// may be null when the caller waits for only one outcome.
        /// </summary>
        private class BluetoothStatusBroadcastReceiver : Android.Content.BroadcastReceiver
        {
            private readonly string _deviceAddress;
            private readonly TaskCompletionSource<bool> _bondedTcs;
            private readonly TaskCompletionSource<bool> _unbondedTcs;

            public BluetoothStatusBroadcastReceiver(string deviceAddress, TaskCompletionSource<bool> bondedTcs, TaskCompletionSource<bool> unbondedTcs)
            {
                _deviceAddress = deviceAddress;
                _bondedTcs = bondedTcs;
                _unbondedTcs = unbondedTcs;
            }

            public override void OnReceive(Android.Content.Context context, Android.Content.Intent intent)
            {
                var action = intent.Action;
                var deviceAddress = ((BluetoothDevice)intent.GetParcelableExtra(BluetoothDevice.ExtraDevice)).Address;

                // Broadcasts for other devices are ignored.
                if (_deviceAddress != deviceAddress) return;

                if (action == BluetoothDevice.ActionBondStateChanged)
                {
                    // -1 is the fallback when the extra is absent; it matches neither state tested
                    // below, so such a broadcast changes nothing.
                    var state = (Android.Bluetooth.Bond)intent.GetIntExtra(BluetoothDevice.ExtraBondState, -1);
                    var oldState = (Android.Bluetooth.Bond)intent.GetIntExtra(BluetoothDevice.ExtraPreviousBondState, -1);

                    if (state == Android.Bluetooth.Bond.Bonded)
                    {
                        _bondedTcs?.TrySetResult(true);
                    }
                    else if (state == Android.Bluetooth.Bond.None)
                    {
                        // None both finishes an unbond and fails a bond in progress, while
                        // intermediate states such as Bonding change nothing.
                        _unbondedTcs?.TrySetResult(true);
                        _bondedTcs?.TrySetException(new BluetoothException("Bonding failed :("));
                    }
                }
            }
        }

        /// <summary>
        /// Shared identifiers for subclasses to pass to the UUID-based helpers above.
        /// </summary>
        protected static Java.Util.UUID BatteryService = Java.Util.UUID.FromString("0000180F-0000-1000-8000-00805F9B34FB");
        protected static Java.Util.UUID BatteryLevelCharacteristic = Java.Util.UUID.FromString("00002A19-0000-1000-8000-00805F9B34FB");

        //https://www.bluetooth.com/xml-viewer/?src=https://www.bluetooth.com/wp-content/uploads/Sitecore-Media-Library/Gatt/Xml/Services/org.bluetooth.service.device_information.xml
        protected static Java.Util.UUID DeviceInfoService = Java.Util.UUID.FromString("0000180a-0000-1000-8000-00805f9b34fb");
        protected static Java.Util.UUID ManufacturerNameCharacteristic = Java.Util.UUID.FromString("00002A29-0000-1000-8000-00805f9b34fb");
        protected static Java.Util.UUID ModelNumberCharacteristic = Java.Util.UUID.FromString("00002A24-0000-1000-8000-00805f9b34fb");
        protected static Java.Util.UUID SerialNumberCharacteristic = Java.Util.UUID.FromString("00002A25-0000-1000-8000-00805f9b34fb");
        protected static Java.Util.UUID FirmwareRevisionCharacteristic = Java.Util.UUID.FromString("00002A26-0000-1000-8000-00805f9b34fb");
        protected static Java.Util.UUID SoftwareRevisionCharacteristic = Java.Util.UUID.FromString("00002A28-0000-1000-8000-00805f9b34fb");
    }
}
