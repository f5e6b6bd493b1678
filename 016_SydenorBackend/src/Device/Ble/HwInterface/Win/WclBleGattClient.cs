/*
 * Wraps one native GATT client handle from WclBlePluginCPP.dll for a single device address and
 * radio, and turns its connect, disconnect and value-changed callbacks into managed events. The
 * constructor creates the native client and hands it three delegates. Connect starts a connection,
 * and its outcome reaches callers through Connected. Discovery, subscribe, read and write first
 * check that State reports Connected, then call native code and return its integer result, where 0
 * means success. Free, the base proxy's teardown hook, destroys the native client and drops the
 * handles and delegates.
 */
using System;
using System.Runtime.InteropServices;
using NLog;
using PeldaRia.Logging;
using Sydenor.Backend.Device.Ble.HwInterface.Win.CPPBridge;

namespace Sydenor.Backend.Device.Ble.HwInterface.Win
{
    /// <summary>
    /// This is the windows bluetooth low-energy GATT client top-level P/Invoke class.
    /// It provides API for service discovery and reading characteristic's values.
    /// </summary>
    internal class WclBleGattClient : WclBleNativeProxy
    {
        private static readonly ILogger Log = SydenorLogger.GetLogger();

        /// <summary>
        /// Kept in fields so the garbage collector does not collect these delegates while the
        /// native client still holds function pointers to them.
        /// </summary>
        private WclBleGattClient.GATTCLIENT_CONNECT CConnectEvent;
        private WclBleGattClient.GATTCLIENT_DISCONNECT CDisconnectEvent;
        private WclBleGattClient.GATTCLIENT_ONCHANGED FCharacteristicChangedEvent;
        /// <summary>
        /// The device address given to each native connect call; it is also logged in hex.
        /// </summary>
        private readonly long gattAddress;

        /// <summary>
        /// mPtr is the native client handle from WCLGattClientCreate; rPtr is the caller's radio
        /// handle, passed on every connect; Free clears both.
        /// </summary>
        private IntPtr mPtr;
        private IntPtr rPtr;

        /// <summary>
        /// Handlers receive the attribute handle and a managed copy of the changed value bytes.
        /// </summary>
        public delegate void GattCharacteristicChanged(WclBleGattClient connection, ushort handle, byte[] value);

        /// <summary>
        /// Carries the raw native error or reason code, which Error2String can render as text.
        /// </summary>
        public delegate void GattConnectionChanged(WclBleGattClient connection, int error);

        public GattCharacteristicChanged CharacteristicChanged;
        public GattConnectionChanged Connected;
        public GattConnectionChanged Disconnected;

        public WclBleGattClient(long address, IntPtr radio)
        {
            gattAddress = address;
            rPtr = radio;
            CConnectEvent = new GATTCLIENT_CONNECT(OnConnected);
            CDisconnectEvent = new GATTCLIENT_DISCONNECT(OnDisconnected);
            FCharacteristicChangedEvent = new GATTCLIENT_ONCHANGED(OnCharacteristicChanged);
            // The delegates are built before this call because the native client receives them
            // here; if the handle is zero, Connect and Disconnect do nothing.
            mPtr = WCLGattClientCreate(CConnectEvent, CDisconnectEvent, FCharacteristicChangedEvent);
        }

        /// <summary>
        /// Queried from native code on every read, so each state check in the methods below sees
        /// the current value rather than a cached one.
        /// </summary>
        public WclBleGattClientState State
        {
            get
            {
                CheckDisposed();
                return WCLGattClientGetState(mPtr);
            }
        }

		public void Connect()
        {
            CheckDisposed();
            if (mPtr != IntPtr.Zero)
            {
                int res = WCLGattClientConnect(mPtr, rPtr, gattAddress);
                // WCLGattClientConnect can return non-zero result if we are still connected
                // In that case the callback won't be called.
                if (res != 0)
                {
                    // Routes the immediate failure through the same handler as a native callback,
                    // so Connected subscribers get the nonzero res as the error in both cases.
                    OnConnected(mPtr, res);
                }
            }
        }

		public void Disconnect()
        {
            CheckDisposed();
            if (mPtr != IntPtr.Zero)
            {
                Log.Info("Disconnect called");
                // The native result is only logged; Disconnect gives the caller no return value.
                int res = WCLGattClientDisconnect(mPtr);
                Log.Info("Disconnect {BleAddress:X} response {BleResponse}", gattAddress, res);
            }
        }

        public int DiscoverCharacteristics(GattService service, out GattCharacteristics characteristics)
        {
            CheckDisposed();
            var currentState = State;
            if (currentState != WclBleGattClientState.Connected)
            {
                characteristics = new GattCharacteristics();
                Log.Warn("DiscoverCharacteristics {Address:X}: not connected (state={State})", gattAddress,
                    currentState);
                // A fixed not-connected result shared by every state-checked method here, with an
                // empty struct left in the out parameter.
                return 327729;
            }

            // Pre-sizes a 255-slot array so the in/out marshalled struct has room for native code
            // to fill; Count starts at 0 and is read back after the call.
            characteristics = new GattCharacteristics()
            {
                Count = 0,
                Chars = new GattCharacteristic[255]
            };

            var res = WCLGattClientGetCharacteristics(mPtr, ref service, ref characteristics);

            return res;
        }

        public int DiscoverServices(out GattServices services)
        {
            CheckDisposed();
            var currentState = State;
            if (currentState != WclBleGattClientState.Connected)
            {
                services = new GattServices();
                Log.Warn("DiscoverServices {Address:X}: not connected (state={State})", gattAddress, currentState);
                return 327729;
            }

            // Same 255-slot buffer pattern as characteristic discovery.
            services = new GattServices()
            {
                Count = 0,
                Services = new GattService[255]
            };
            return WCLGattClientGetServices(mPtr, ref services);
        }

        public int SubscribeCharacteristic(GattCharacteristic characteristic)
        {
            CheckDisposed();
            var currentState = State;
            if (currentState != WclBleGattClientState.Connected)
            {
                Log.Warn("SubscribeCharacteristic {Address:X}: not connected (state={State})", gattAddress, currentState);
                return 327729;
            }

            return  WCLGattClientSubscribeCharacteristic(mPtr, ref characteristic);
        }

        public int WriteCharacteristic(GattCharacteristic characteristic, byte[] value)
        {
            CheckDisposed();
            var currentState = State;
            if (currentState != WclBleGattClientState.Connected)
            {
                Log.Warn("WriteCharacteristic {Address:X}: not connected (state={State})", gattAddress, currentState);
                return 327729;
            }

            var buffer = IntPtr.Zero;
            try
            {
                // The native write takes a raw pointer and length, so the bytes are copied into
                // unmanaged memory; an allocation exception is caught and turned into a zero
                // pointer.
                buffer = System.Runtime.InteropServices.Marshal.AllocHGlobal(value.Length);
            }
            catch
            {
                buffer = IntPtr.Zero;
            }

            if (buffer == IntPtr.Zero)
            {
                // A separate fixed code for a failed allocation, distinct from the not-connected
                // result.
                return 65537;
            }

            System.Runtime.InteropServices.Marshal.Copy(value, 0, buffer, value.Length);
            var res = WCLGattClientWriteCharacteristicValue(mPtr, ref characteristic, buffer, (uint)value.Length);

            // This buffer belongs to the managed side and is freed here, unlike the read buffer,
            // which native code allocates.
            System.Runtime.InteropServices.Marshal.FreeHGlobal(buffer);
            return res;
        }

        public int ReadCharacteristicValue(GattCharacteristic characteristic, out byte[] value)
        {
            CheckDisposed();
            // value stays null unless the read succeeds with data, so callers see null both for
            // errors and for empty reads.
            value = null;
            var currentState = State;
            if (currentState != WclBleGattClientState.Connected)
            {
                Log.Warn("ReadCharacteristicValue {Address:X}: not connected (state={State})", gattAddress,
                    currentState);
                return 327729;
            }

            var buffer = IntPtr.Zero;
            uint size = 0;
            // Native code sets the buffer pointer and its size; for example, a 4-byte value
            // returns size 4, and the bytes are copied into a 4-element array.
            int res = WCLGattClientReadCharacteristicValue(mPtr, ref characteristic, ref buffer, ref size);
            if (res == 0 && buffer != IntPtr.Zero && size > 0)
            {
                value = new byte[size];
                System.Runtime.InteropServices.Marshal.Copy(buffer, value, 0, (int)size);
                // Released through the plugin's own free routine, which matches the native
                // allocator, rather than through Marshal.FreeHGlobal.
                WCLGattClientFreeMem(buffer);
            }

            return res;
        }

        public int UnsubscribeCharacteristic(GattCharacteristic characteristic)
        {
            CheckDisposed();
           // Goes to native code without a state check, so the result comes straight from the
           // plugin.
           return WCLGattClientUnsubscribeCharacteristic(mPtr, ref characteristic);
        }

        protected override void Free()
        {
            // The native client is destroyed before the delegate references are dropped, so native
            // code is no longer holding them when they become collectable.
            WCLGattClientDestroy(mPtr);
            mPtr = IntPtr.Zero;
            rPtr = IntPtr.Zero;
            CConnectEvent = null;
            CDisconnectEvent = null;
            FCharacteristicChangedEvent = null;
        }

        /// <summary>
        /// StdCall matches the DllImport declarations below; these signatures fix how native
        /// callbacks reach the private handlers.
        /// </summary>
        [UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.StdCall, SetLastError = false)]
        private delegate void GATTCLIENT_CONNECT([In] [MarshalAs(UnmanagedType.SysInt)] IntPtr Sender, [In] [MarshalAs(UnmanagedType.I4)] int Error);

        [UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.StdCall, SetLastError = false)]
        private delegate void GATTCLIENT_DISCONNECT([In] [MarshalAs(UnmanagedType.SysInt)] IntPtr Sender, [In] [MarshalAs(UnmanagedType.I4)] int Reason);

        [UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.StdCall, SetLastError = false)]
        private delegate void GATTCLIENT_ONCHANGED([In] [MarshalAs(UnmanagedType.SysInt)] IntPtr Sender,
                [In] [MarshalAs(UnmanagedType.U2)] ushort Handle,
                [In] [MarshalAs(UnmanagedType.SysInt)] IntPtr Value,
                [In] [MarshalAs(UnmanagedType.U4)] uint ValueLen);

        [DllImport(@"WclBlePluginCPP.dll", CallingConvention = CallingConvention.StdCall)]
        [return: MarshalAs(UnmanagedType.I4)]
        private static extern int WCLGattClientConnect([In] [MarshalAs(UnmanagedType.SysInt)] IntPtr Client,
            [In] [MarshalAs(UnmanagedType.SysInt)] IntPtr Radio, [In] [MarshalAs(UnmanagedType.I8)] long Address);

        [DllImport(@"WclBlePluginCPP.dll", CallingConvention = CallingConvention.StdCall)]
        [return: MarshalAs(UnmanagedType.SysInt)]
        private static extern IntPtr WCLGattClientCreate(
            [In] [MarshalAs(UnmanagedType.FunctionPtr)] GATTCLIENT_CONNECT OnConnect,
            [In] [MarshalAs(UnmanagedType.FunctionPtr)] GATTCLIENT_DISCONNECT OnDisconnect,
            [In] [MarshalAs(UnmanagedType.FunctionPtr)] GATTCLIENT_ONCHANGED OnChanged);

        [DllImport(@"WclBlePluginCPP.dll", CallingConvention = CallingConvention.StdCall)]
        private static extern void WCLGattClientDestroy([In] [MarshalAs(UnmanagedType.SysInt)] IntPtr Client);

        [DllImport(@"WclBlePluginCPP.dll", CallingConvention = CallingConvention.StdCall)]
        [return: MarshalAs(UnmanagedType.I4)]
        private static extern int WCLGattClientDisconnect([In] [MarshalAs(UnmanagedType.SysInt)] IntPtr Client);

        [DllImport(@"WclBlePluginCPP.dll", CallingConvention = CallingConvention.StdCall)]
        private static extern void WCLGattClientFreeMem([In] [MarshalAs(UnmanagedType.SysInt)] IntPtr pMem);

        [DllImport(@"WclBlePluginCPP.dll", CallingConvention = CallingConvention.StdCall)]
        [return: MarshalAs(UnmanagedType.I4)]
        private static extern int WCLGattClientGetCharacteristics(
            [In] [MarshalAs(UnmanagedType.SysInt)] IntPtr Client, [In] ref GattService Service,
            [In][Out] ref GattCharacteristics Chars);

        [DllImport(@"WclBlePluginCPP.dll", CallingConvention = CallingConvention.StdCall)]
        [return: MarshalAs(UnmanagedType.I4)]
        private static extern int WCLGattClientGetServices([In] [MarshalAs(UnmanagedType.SysInt)] IntPtr Client,
            [In][Out] ref GattServices Services);

        /// <summary>
        /// The native unsigned 32-bit state is marshalled straight into the enum, so the enum's
        /// numbering must match the plugin's.
        /// </summary>
        [DllImport(@"WclBlePluginCPP.dll", CallingConvention = CallingConvention.StdCall)]
        [return: MarshalAs(UnmanagedType.U4)]
        private static extern WclBleGattClientState WCLGattClientGetState([In] [MarshalAs(UnmanagedType.SysInt)] IntPtr Client);

        [DllImport(@"WclBlePluginCPP.dll", CallingConvention = CallingConvention.StdCall)]
        [return: MarshalAs(UnmanagedType.I4)]
        private static extern int WCLGattClientReadCharacteristicValue([In] [MarshalAs(UnmanagedType.SysInt)] IntPtr Client,
            [In] ref GattCharacteristic Char, [In] [Out] [MarshalAs(UnmanagedType.SysInt)] ref IntPtr ppValue,
            [In] [Out] [MarshalAs(UnmanagedType.U4)] ref uint pSize);

        [DllImport(@"WclBlePluginCPP.dll", CallingConvention = CallingConvention.StdCall)]
        [return: MarshalAs(UnmanagedType.I4)]
        private static extern int WCLGattClientSubscribeCharacteristic(
            [In] [MarshalAs(UnmanagedType.SysInt)] IntPtr Client, [In] ref GattCharacteristic Char);

        [DllImport(@"WclBlePluginCPP.dll", CallingConvention = CallingConvention.StdCall)]
        [return: MarshalAs(UnmanagedType.I4)]
        private static extern int WCLGattClientUnsubscribeCharacteristic(
            [In] [MarshalAs(UnmanagedType.SysInt)] IntPtr Client, [In] ref GattCharacteristic Char);

        [DllImport(@"WclBlePluginCPP.dll", CallingConvention = CallingConvention.StdCall)]
        [return: MarshalAs(UnmanagedType.I4)]
        private static extern int WCLGattClientWriteCharacteristicValue(
            [In] [MarshalAs(UnmanagedType.SysInt)] IntPtr Client, [In] ref GattCharacteristic Char,
            [In] [MarshalAs(UnmanagedType.SysInt)] IntPtr pValue, [In] [MarshalAs(UnmanagedType.U4)] uint Size);

        /// <summary>
        /// Copies the native bytes before raising the event, so handlers get a managed array
        /// independent of the native pointer; a null or empty value raises nothing.
        /// </summary>
        private void OnCharacteristicChanged(IntPtr sender, UInt16 handle, IntPtr pValue, UInt32 valueLen)
        {
            if (pValue != IntPtr.Zero && valueLen > 0)
            {
                var value = new byte[valueLen];
                System.Runtime.InteropServices.Marshal.Copy(pValue, value, 0, (int)valueLen);
                try    
                {
                    // Handler exceptions are caught and logged so they do not propagate back into
                    // the native caller.
                    CharacteristicChanged?.Invoke(this, handle, value);
                }
                catch (Exception e)
                {
                    Log.Error(e, "GattConnection characteristic changed callback processing error: {Message}", e.Message);
                }
            }
        }

        /// <summary>
        /// Also called directly from Connect when the native connect returns nonzero right away.
        /// </summary>
        private void OnConnected(IntPtr client, int error)
        {
            try
            {
                Connected?.Invoke(this, error);
            }
            catch (Exception e)
            {
                Log.Error(e ,"GattConnection connect callback processing error - {Message}", e.Message);
            }
        }

        private void OnDisconnected(IntPtr client, int reason)
        {
            try
            {
                Disconnected?.Invoke(this, reason);
            }
            catch (Exception e)
            {
                Log.Error(e ,"GattConnection disconnect callback processing error - {Message}", e.Message);
            }
        }
    }
}
