/*
 * Keeps one list of remote input devices (HID controllers from the Unity Input System and the BLE
 * remote control of the current bike device set), turns their input into UI actions, and runs a
 * scan-then-confirm flow that rebinds one action on one device. Unity device-change callbacks and
 * rescans add or remove HID entries, while device-set and connection-status messages re-sync the
 * BLE entry. OnChangeMapping starts a rebind by storing the target index and action; scanned input
 * arrives through the BLE message handler or the catch-all input action and is reported through
 * RebindPathDetected. ConfirmScan then applies or drops the scanned binding. Enable must run
 * before any input or messages are handled, and Disable or Dispose detaches every subscription
 * again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Caliburn.Micro;
using Sydenor.Backend.Device;
using Sydenor.Backend.Device.DeviceSet;
using Sydenor.Backend.Device.RemoteControl;
using Sydenor.Backend.DeviceSet;
using PeldaRia.Utils.Threading;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Controls;
using UnityEngine.InputSystem.Layouts;
using UnityEngine.InputSystem.Utilities;
using NLog;
using NLog.Fluent;
using Platform = PeldaRia.Common.Platform;
using PeldaRia.Logging;

namespace Sydenor.UI.Input
{
    public sealed class RemoteDeviceCollection : IHandle<RemoteControlCommandReceivedMessage>,
        IHandle<DeviceSetChangedMessage>, IDisposable
    {
        private static readonly ILogger Log = SydenorLogger.GetLogger();

        /// <summary>
        /// Registry of known devices; the rebind flow and GetAt use index positions into it, so
        /// removals shift the indices of later entries.
        /// </summary>
        private readonly List<IRemoteDeviceData> devices = new();
        private readonly IEventAggregator messenger;
        private readonly IUnityInputDeviceAnalyticsManager inputDeviceAnalyticsManager;

        /// <summary>
        /// May be null, both from the constructor and after a disposed set arrives in a
        /// DeviceSetChangedMessage; every reader uses null-conditional access.
        /// </summary>
        private BikeDeviceSet bikeDeviceSet;
        private bool isChangingMapping;
        /// <summary>
        /// Index into devices of the entry being rebound; ClearPendingInputRebindState sets it to
        /// -1, which RestoreInputTypes reads as "no rebind in progress".
        /// </summary>
        private int changingIndex;
        /// <summary>
        /// None when no rebind is active; the BLE message handler checks this to decide between
        /// scan mode and normal dispatch.
        /// </summary>
        private RemoteControlUiAction changingAction;
        private RemoteDeviceConnectionType scanningInterface;
        /// <summary>
        /// Cached delegate, so the same instance can be unsubscribed from the input action's
        /// performed event.
        /// </summary>
        private Action<InputAction.CallbackContext> onAnyKeyboardOrGamepadInput;
        /// <summary>
        /// Last BLE command seen during a scan; RebindBleInput applies it when the scan is
        /// approved.
        /// </summary>
        private RemoteControlCommandType scannedCommand;
        /// <summary>
        /// Last HID control path seen during a scan; RebindHidInput applies it when the scan is
        /// approved.
        /// </summary>
        private string scannedHidPath;
        /// <summary>
        /// The BLE device whose ConnectionStatusChanged event is subscribed, kept so the handler
        /// can be detached from that same instance later.
        /// </summary>
        private BaseDevice trackedRemoteDevice;
        private InputAction anyKeyboardOrGamepadInputAction;

        public RemoteDeviceCollection(IEventAggregator messenger,
            IUnityInputDeviceAnalyticsManager inputDeviceAnalyticsManager, BikeDeviceSet bikeDeviceSet)
        {
            this.messenger = messenger ?? throw new ArgumentNullException(nameof(messenger));
            this.inputDeviceAnalyticsManager = inputDeviceAnalyticsManager ??
                throw new ArgumentNullException(nameof(inputDeviceAnalyticsManager));
            // No null check here, unlike the other two arguments; a missing device set just means
            // no BLE entry until a DeviceSetChangedMessage arrives.
            this.bikeDeviceSet = bikeDeviceSet;

            // Both configurations are initialized before any device is registered or any binding
            // is read.
            HidRemoteControlConfiguration.Initialize();
            BleRemoteDeviceConfiguration.Initialize();

            // The action is built here but left disabled; only OnChangeMapping enables it for a
            // HID scan.
            InitAnyKeyboardOrGamepadInputAction();

            if (Platform.IsDesktop)
            {
                // Registered without a device id, so Contains matches it by name, and
                // HandleDeviceChange (which looks up by persistent key and skips keyboards) never
                // changes it.
                RegisterHid("Keyboard", HidDeviceType.Keyboard);
            }
        }

        public event Action<RemoteControlUiAction> ActionTriggered;
        public event Action<BindingScanData> RebindPathDetected;
        public event Action<string> HidInputAccepted;
        public event Action<int> DeviceListChanged;
        public event Action<List<IRemoteDeviceData>> HidDevicesUpdated;
        public event Action UpdateConfigRequested;

        public IReadOnlyList<IRemoteDeviceData> Devices => devices;
        public int Count => devices.Count;

        public void Enable()
        {
            // Unsubscribing first keeps repeated Enable calls from registering this handler twice;
            // the same remove-then-add pattern is used for the two events below.
            messenger?.Unsubscribe(this);
            messenger?.SubscribeBeginOnUIThread(this);

            InputSystem.onDeviceChange -= HandleDeviceChange;
            InputSystem.onDeviceChange += HandleDeviceChange;
            anyKeyboardOrGamepadInputAction.performed -= onAnyKeyboardOrGamepadInput;
            anyKeyboardOrGamepadInputAction.performed += onAnyKeyboardOrGamepadInput;
            // Order matters: HID entries are rebuilt from the devices Unity reports now, then the
            // BLE entry and the status subscription are synced to the current device set.
            RescanHidDevices();
            SyncBleDevices();
            TrackRemoteControlDevice();
        }

        public void Disable()
        {
            messenger?.Unsubscribe(this);
            InputSystem.onDeviceChange -= HandleDeviceChange;
            anyKeyboardOrGamepadInputAction.performed -= onAnyKeyboardOrGamepadInput;
            anyKeyboardOrGamepadInputAction?.Disable();
            UntrackRemoteControlDevice();
        }

        public void Dispose()
        {
            Disable();
            devices.Clear();
            ActionTriggered = null;
            RebindPathDetected = null;
            HidInputAccepted = null;
            DeviceListChanged = null;
            HidDevicesUpdated = null;
            UpdateConfigRequested = null;
            anyKeyboardOrGamepadInputAction?.Dispose();
            anyKeyboardOrGamepadInputAction = null;
        }

        /// <summary>
        /// Rescans all currently available HID input devices and updates the collection.
        /// </summary>
        public void Rescan()
        {
            Log.Info("Rescanning HID devices");
            RescanHidDevices();
        }

        /// <summary>
        /// A non-empty deviceId takes priority and the name is ignored; a null or empty id falls
        /// back to matching by name within the same connection type.
        /// </summary>
        public bool Contains(string name, RemoteDeviceConnectionType connectionType, string deviceId = null)
        {
            if (!String.IsNullOrEmpty(deviceId))
            {
                return devices.Any(d => d.ConnectionType == connectionType && d.DeviceId == deviceId);
            }

            return devices.Any(d => d.ConnectionType == connectionType && d.Name == name);
        }

        public IRemoteDeviceData GetDeviceById(string deviceId, RemoteDeviceConnectionType connectionType)
        {
            return devices.FirstOrDefault(d => d.ConnectionType == connectionType && d.DeviceId == deviceId);
        }

        public List<IRemoteDeviceData> GetDevicesInfoByType(RemoteDeviceConnectionType connectionType)
        {
            return devices.Where(d => d.ConnectionType == connectionType).ToList();
        }

        /// <summary>
        /// Registration is idempotent: a device already present with the same id (or the same name
        /// when no id is given) is ignored.
        /// </summary>
        public void RegisterBle(string name, RemoteControlType type, string deviceId = null, IDeviceInfo deviceInfo = null)
        {
            if (Contains(name, RemoteDeviceConnectionType.Ble, deviceId))
            {
                return;
            }

            devices.Add(new BleRemoteDevice(name, deviceId, type, deviceInfo));
        }

        public void RegisterHid(string name, HidDeviceType type, string deviceId = null, IDeviceInfo deviceInfo = null)
        {
            if (Contains(name, RemoteDeviceConnectionType.Hid, deviceId))
            {
                return;
            }

            devices.Add(new HidRemoteDevice(name, type, deviceId, deviceInfo));
        }

        /// <summary>
        /// Returns a stable key for a device that persists across reconnections.
        /// Prefers serial number (unique per unit), then manufacturer+product, then capabilities hash.
        /// </summary>
        public static string GetPersistentDeviceKey(InputDevice device)
        {
            // A serial identifies one physical unit, so product plus serial gives, for example,
            // "Pad_123" for product "Pad" and serial "123".
            var serial = device.description.serial;
            if (!string.IsNullOrEmpty(serial))
            {
                return $"{device.description.product}_{serial}";
            }

            var manufacturer = device.description.manufacturer;
            if (!string.IsNullOrEmpty(manufacturer))
            {
                return $"{manufacturer}_{device.description.product}";
            }

            var capabilities = device.description.capabilities;
            // Hashes the capabilities JSON into a 32-character uppercase hex string without
            // dashes; identical hardware gives the same key, so two such devices collide.
            if (!string.IsNullOrEmpty(capabilities))
            {
                using var md5 = System.Security.Cryptography.MD5.Create();
                return BitConverter.ToString(md5.ComputeHash(System.Text.Encoding.UTF8.GetBytes(capabilities)))
                    .Replace("-", string.Empty);
            }

            // Last resort: product name, then display name, then the literal "unknown".
            return !string.IsNullOrEmpty(device.description.product)
                ? device.description.product
                : device.displayName ?? "unknown";
        }

        public void UnregisterHid(string deviceId)
        {
            // Removes every HID entry with that id; an unknown id removes nothing.
            devices.RemoveAll(d => d.ConnectionType == RemoteDeviceConnectionType.Hid && d.DeviceId == deviceId);
        }

        public void ClearBle()
        {
            devices.RemoveAll(d => d.ConnectionType == RemoteDeviceConnectionType.Ble);
        }

        public IRemoteDeviceData GetAt(int index)
        {
            // Out-of-range indices, including the -1 used when no rebind is active, return null
            // instead of throwing.
            if (index < 0 || index >= devices.Count)
            {
                return null;
            }

            return devices[index];
        }

        void IHandle<RemoteControlCommandReceivedMessage>.Handle(RemoteControlCommandReceivedMessage message)
        {
            var commandType = message.Command;
            var remoteInputType = message.Type;
            var deviceId = message.DeviceId;

            // While a BLE rebind scan is running, commands are only reported as scan results and
            // never trigger their bound UI action.
            if (changingAction != RemoteControlUiAction.None && scanningInterface == RemoteDeviceConnectionType.Ble)
            {
                // Looks up the action the command is already bound to, so the UI can show what the
                // scanned command currently does.
                var uiAction = BleRemoteDeviceConfiguration.GetCommandAction(deviceId, remoteInputType, commandType);
                var scanData = new BindingScanData(
                    changingAction,
                    new BleRemoteControlBindingData(remoteInputType, commandType),
                    uiAction);
                // Stored for ConfirmScan, which applies it only if the user approves.
                scannedCommand = commandType;
                RebindPathDetected?.Invoke(scanData);
                return;
            }

            var remoteDevice = GetDeviceById(deviceId, RemoteDeviceConnectionType.Ble) as BleRemoteDevice;
            // The message must come from a registered BLE entry whose remote control type matches
            // the message type; otherwise it is logged and dropped.
            if (remoteDevice == null || remoteDevice.RemoteControlType != remoteInputType ||
                remoteDevice.DeviceId != deviceId)
            {
                Log.Debug("Received command from unknown device: {DeviceId}", deviceId);
                return;
            }

            // An unbound command gives None, which is logged instead of raised.
            var action = remoteDevice.GetAction(commandType);
            if (action != RemoteControlUiAction.None)
            {
                ActionTriggered?.Invoke(action);
                return;
            }

            Log.Debug("No binding found for remote control type: {Type}, command: {Command}", remoteInputType,
                commandType);
        }

        void IHandle<DeviceSetChangedMessage>.Handle(DeviceSetChangedMessage message)
        {
            // Messages for other device-set types, or null messages, leave the current set
            // unchanged.
            if (message?.DeviceSet is not BikeDeviceSet deviceSet)
            {
                return;
            }

            // A disposed set is treated like no set, so the BLE entry is cleared by SyncBleDevices
            // below.
            bikeDeviceSet = deviceSet.IsDisposed ? null : deviceSet;
            // The status subscription is moved to the new device before syncing, so later connect
            // and disconnect events of that device re-run the sync.
            TrackRemoteControlDevice();
            SyncBleDevices();
        }

        private void TrackRemoteControlDevice()
        {
            var device = bikeDeviceSet?.RemoteControlController?.Device;
            // Same instance means the subscription is already in place; returning early avoids
            // attaching the handler twice.
            if (device == trackedRemoteDevice)
            {
                return;
            }

            UntrackRemoteControlDevice();

            trackedRemoteDevice = device;
            if (trackedRemoteDevice != null)
            {
                trackedRemoteDevice.ConnectionStatusChanged += OnRemoteControlConnectionStatusChanged;
            }
        }

        private void UntrackRemoteControlDevice()
        {
            if (trackedRemoteDevice != null)
            {
                trackedRemoteDevice.ConnectionStatusChanged -= OnRemoteControlConnectionStatusChanged;
                trackedRemoteDevice = null;
            }
        }

        /// <summary>
        /// Each connect or disconnect re-derives the BLE entry from the device set instead of
        /// reading the status argument.
        /// </summary>
        private void OnRemoteControlConnectionStatusChanged(object sender, DeviceConnectionStatus status)
        {
            SyncBleDevices();
        }

        private void HandleDeviceChange(InputDevice device, InputDeviceChange change)
        {
            // Entries are keyed by the persistent key, not by Unity's runtime deviceId, so a
            // reconnected controller maps back to its earlier entry and bindings.
            var persistentKey = GetPersistentDeviceKey(device);
            var existingDevice = GetDeviceById(persistentKey, RemoteDeviceConnectionType.Hid);

            // Analytics are sent for every change type of a valid HID device, including changes
            // that leave the registry unchanged.
            if (IsValidHidDevice(device))
            {
                inputDeviceAnalyticsManager?
                    .CreateAndSendInputDeviceChangedAsync(
                        device.deviceId.ToString(),
                        device.name,
                        change,
                        device.description)
                    .AsyncCall();
            }

            switch (change)
            {
                case InputDeviceChange.Added:
                case InputDeviceChange.Reconnected:
                case InputDeviceChange.Enabled:
                {
                    if (!IsValidHidDevice(device))
                    {
                        return; // Skip registering device if it is not a HID device.
                    }

                    // A known device only has its display name refreshed; if the name is
                    // unchanged, the method returns before any event is raised.
                    if (existingDevice is HidRemoteDevice hidDevice)
                    {
                        if (hidDevice.Name == device.displayName)
                        {
                            return;
                        }

                        hidDevice.Name = device.displayName;
                    }
                    else
                    {
                        RegisterHid(device.displayName, GetHidDeviceType(device), persistentKey,
                            BuildHidDeviceInfo(device));
                        // Tags the Unity device with its persistent key as a usage, which lets
                        // bindings and lookups address this specific unit.
                        InputSystem.AddDeviceUsage(device, persistentKey);
                    }

                    break;
                }
                case InputDeviceChange.Removed:
                case InputDeviceChange.Disconnected:
                case InputDeviceChange.Disabled:
                {
                    // Removal needs no validity check: a device that was never registered has no
                    // entry and is ignored here.
                    if (existingDevice == null)
                    {
                        return;
                    }

                    UnregisterHid(persistentKey);
                    InputSystem.RemoveDeviceUsage(device, persistentKey);
                    break;
                }
                default:
                    return;
            }

            // Reached only after the registry really changed (added, renamed or removed);
            // subscribers then get the HID subset and a request to persist configuration.
            DeviceListChanged?.Invoke(-1);
            HidDevicesUpdated?.Invoke(GetDevicesInfoByType(RemoteDeviceConnectionType.Hid));
            UpdateConfigRequested?.Invoke();
        }

        private void RescanHidDevices()
        {
            // A set of runtime ids, so the membership test per device is a hash lookup.
            var disconnectedDevices = new HashSet<int>(InputSystem.disconnectedDevices.Select(d => d.deviceId));
            foreach (var device in InputSystem.devices)
            {
                // Invalid or disconnected devices go through the Removed path, which drops stale
                // entries left from an earlier scan; the rest go through Added, which registers
                // new ones or refreshes names.
                if (!IsValidHidDevice(device) || disconnectedDevices.Contains(device.deviceId))
                {
                    HandleDeviceChange(device, InputDeviceChange.Removed);
                    continue;
                }

                HandleDeviceChange(device, InputDeviceChange.Added);
            }
        }

        /// <summary>
        /// Checked from most specific to generic; a device that is neither a Keyboard, a Gamepad
        /// nor a Unity HID device still counts as Hid when its interface name is "HID" in any
        /// letter case.
        /// </summary>
        private static HidDeviceType GetHidDeviceType(InputDevice device)
        {
            if (device is Keyboard)
            {
                return HidDeviceType.Keyboard;
            }

            if (device is Gamepad)
            {
                return HidDeviceType.Gamepad;
            }

            if (device is UnityEngine.InputSystem.HID.HID)
            {
                return HidDeviceType.Hid;
            }

            if (string.Equals(device.description.interfaceName, "HID", StringComparison.OrdinalIgnoreCase))
            {
                return HidDeviceType.Hid;
            }

            return HidDeviceType.None;
        }

        private void SyncBleDevices()
        {
            var remoteControlController = bikeDeviceSet?.RemoteControlController;
            var remoteControlType = remoteControlController?.ControlType ?? RemoteControlType.None;

            // No controller, a None control type, or a device that is not connected all clear
            // every BLE entry, so stale remotes vanish from the list.
            if (remoteControlType == RemoteControlType.None ||
                remoteControlController?.Device?.IsConnected != true)
            {
                Log.Info("SyncBleDevices: remote control not connected, restoring secondary defaults");
                ClearBle();
                DeviceListChanged?.Invoke(-1);
                UpdateConfigRequested?.Invoke();
                return;
            }

            Log.Info("SyncBleDevices: remote control already connected: {DeviceName}, type: {RemoteControlType}",
                remoteControlController.Device.DeviceInfo.Name, remoteControlType);
            var name = remoteControlController.Device.DeviceInfo.Name;
            // Uses the hardware address as the id and falls back to the control type's name, so a
            // device without an address still gets a stable, non-empty id.
            var deviceId = remoteControlController.Device.DeviceInfo.Address ?? remoteControlType.ToString();
            var deviceInfo = remoteControlController.Device.DeviceInfo;

            // RegisterBle ignores an entry already present with this id, so repeated syncs while
            // connected add nothing.
            RegisterBle(name, remoteControlType, deviceId, deviceInfo);
            DeviceListChanged?.Invoke(-1);
            UpdateConfigRequested?.Invoke();
        }


        private void RebindBleInput()
        {
            // Applies only if a BLE scan is running and a command was captured by the message
            // handler since the scan began.
            if (scanningInterface != RemoteDeviceConnectionType.Ble || scannedCommand == RemoteControlCommandType.None)
            {
                Log.Warn("The scanning process is not in BLE mode or command is invalid for rebinding");
                return;
            }

            // ElementAtOrDefault returns null for an out-of-range index, and the type pattern also
            // rejects a HID entry at that position.
            if (devices.ElementAtOrDefault(changingIndex) is not BleRemoteDevice device)
            {
                Log.Warn("Device not found on index: {Index} for BLE rebind action: {ActionType}", changingIndex,
                    changingAction);
                return;
            }

            device.UpdateBinding(changingAction, scannedCommand);
            UpdateConfigRequested?.Invoke();
        }

        private void RebindHidInput(string path)
        {
            if (scanningInterface != RemoteDeviceConnectionType.Hid || string.IsNullOrEmpty(path))
            {
                Log.Warn("The scanning interface is not supported");
                return;
            }

            if (devices.ElementAtOrDefault(changingIndex) is not HidRemoteDevice device)
            {
                Log.Warn("Device not found on index: {Index} for HID rebind action: {ActionType}", changingIndex,
                    changingAction);
                return;
            }

            // The current binding path for this action and device is looked up, so the
            // configuration can replace that path with the scanned one.
            var existingBinding = HidRemoteControlConfiguration.GetBindingData(device.HidDeviceType, changingAction,
                device.DeviceId);
            HidRemoteControlConfiguration.UpdateBindingFromInputSystem(existingBinding.Path, path, changingAction,
                device.DeviceId);
            HidInputAccepted?.Invoke(path);
            UpdateConfigRequested?.Invoke();
        }

        private static bool IsValidHidDevice(InputDevice device)
        {
            // Keyboards, mice, touchscreens and pens are excluded, and the device must be added
            // and enabled; only the remaining devices count as remote-control HID candidates.
            return device.added && device.enabled && device is not Keyboard && device is not Mouse &&
                   device is not Touchscreen && device is not Pen;
        }


        private void InitAnyKeyboardOrGamepadInputAction()
        {
            // Disables any earlier instance before the field is replaced.
            anyKeyboardOrGamepadInputAction?.Disable();
            onAnyKeyboardOrGamepadInput = OnAnyKeyboardOrGamepadInput;
            // PassThrough makes performed fire on every value change of any bound control,
            // including releases, which is why the callback checks IsPressed.
            anyKeyboardOrGamepadInputAction = new InputAction("AnyKeyboardOrGamepadInput", InputActionType.PassThrough);
            anyKeyboardOrGamepadInputAction.AddBinding("<Keyboard>/anyKey");
            anyKeyboardOrGamepadInputAction.AddBinding("<Gamepad>/*");
            anyKeyboardOrGamepadInputAction.AddBinding("<Joystick>/*");
            // Stays off until a HID scan starts in OnChangeMapping.
            anyKeyboardOrGamepadInputAction.Disable();
        }


        private void OnAnyKeyboardOrGamepadInput(InputAction.CallbackContext context)
        {
            // Only handle HID device input (not BLE)
            if (scanningInterface != RemoteDeviceConnectionType.Hid)
            {
                return;
            }

            // Only process if control is actually pressed
            if (!context.control.IsPressed())
            {
                return;
            }

            // Get current device being scanned
            if (devices.ElementAtOrDefault(changingIndex) is not HidRemoteDevice device)
            {
                Log.Warn("Device not found on index: {Index} for HID input action: {ActionType}", changingIndex,
                    changingAction);
                return;
            }


            // Both sides use the same persistent-key scheme, so input from any device other than
            // the one being rebound is rejected below.
            var inputDevicePersistentKey = GetPersistentDeviceKey(context.control.device);
            var scanDevicePersistentKey = device.GetDeviceId();

            // Verify this input is from the device we're scanning
            if (String.Compare(inputDevicePersistentKey, scanDevicePersistentKey, StringComparison.Ordinal) != 0)
            {
                Log.Warn("Device mismatch: expected {Expected}, got {Actual}", scanDevicePersistentKey,
                    inputDevicePersistentKey);
                return;
            }

            // Build raw path from the pressed control
            var path = ResolveGenericPressedPath(context);

            if (String.IsNullOrEmpty(path))
            {
                Log.Warn("Path not from scanner: {Path}", path);
                return;
            }

            // Kept for ConfirmScan; a later press before confirmation overwrites it.
            scannedHidPath = path;

            // Reports which action the path already triggers, if any, so the UI can show a
            // conflict before confirming.
            var action = HidRemoteControlConfiguration.GetActionFromPath(path, device.DeviceId);
            var scanData = new BindingScanData(
                changingAction,
                new RemoteControlBindingData(path),
                action);

            RebindPathDetected?.Invoke(scanData);
        }

        private static string ResolveGenericPressedPath(InputAction.CallbackContext context)
        {
            if (context.control == null)
            {
                return String.Empty;
            }

            // Keyboard input returns the first key pressed this frame, e.g. "<Keyboard>/space"; if
            // none qualifies, the generic path handling below runs with the keyboard's layout as
            // prefix.
            if (context.control.device is Keyboard keyboard)
            {
                foreach (var key in keyboard.allKeys)
                {
                    if (key.wasPressedThisFrame)
                    {
                        return $"<Keyboard>/{key.name}";
                    }
                }
            }

            var path = context.control.path;
            if (string.IsNullOrEmpty(path))
            {
                return String.Empty;
            }

            // For gamepads, a real (non-synthetic) button pressed this frame is preferred, then
            // the specific d-pad direction, then a scan of all controls for such a button; the
            // triggering control's path stays as the fallback.
            if (context.control.device is Gamepad gamepad)
            {
                if (context.control is ButtonControl button
                    && !button.synthetic
                    && button.wasPressedThisFrame
                    && !string.IsNullOrEmpty(button.path))
                {
                    path = button.path;
                }
                else if (context.control is DpadControl dpad)
                {
                    if (dpad.up.wasPressedThisFrame)
                    {
                        path = dpad.up.path;
                    }
                    else if (dpad.down.wasPressedThisFrame)
                    {
                        path = dpad.down.path;
                    }
                    else if (dpad.left.wasPressedThisFrame)
                    {
                        path = dpad.left.path;
                    }
                    else if (dpad.right.wasPressedThisFrame)
                    {
                        path = dpad.right.path;
                    }
                }
                else
                {
                    foreach (var control in gamepad.allControls)
                    {
                        if (control is ButtonControl gamepadButton
                            && !gamepadButton.synthetic
                            && gamepadButton.wasPressedThisFrame
                            && !string.IsNullOrEmpty(gamepadButton.path))
                        {
                            path = gamepadButton.path;
                            break;
                        }
                    }
                }

                return NormalizeControlPath(path, "<Gamepad>");
            }

            // Other devices such as joysticks or generic HID use the first non-synthetic button
            // pressed this frame, normalized with the device's own layout name.
            foreach (var control in context.control.device.allControls)
            {
                if (control is ButtonControl button
                    && !button.synthetic
                    && button.wasPressedThisFrame
                    && !string.IsNullOrEmpty(button.path))
                {
                    path = button.path;
                    break;
                }
            }

            return NormalizeControlPath(path, $"<{context.control.device.layout}>");
        }

        /// <summary>
        /// Replaces the device segment of the path with a layout prefix:
        /// "/XInputControllerWindows/buttonSouth" has slashes at 0 and 24, giving
        /// "&lt;Gamepad&gt;/buttonSouth", and a deeper path keeps its remainder, e.g.
        /// "&lt;Gamepad&gt;/dpad/up".
        /// </summary>
        private static string NormalizeControlPath(string controlPath, string layoutPrefix)
        {
            var firstSlash = controlPath.IndexOf('/');
            var secondSlash = firstSlash >= 0 ? controlPath.IndexOf('/', firstSlash + 1) : -1;
            // A path without a second slash has no control part, so only the prefix is returned.
            return secondSlash >= 0 ? layoutPrefix + controlPath[secondSlash..] : layoutPrefix;
        }

        /// <summary>
        /// Removes the binding of the given action from the device at the specified index.
        /// </summary>
        public bool RemoveBinding(RemoteControlUiAction action, int index)
        {
            var device = GetAt(index);
            if (device == null)
            {
                Log.Warn("Device not found on index: {Index} for action: {ActionType}", index, action);
                return false;
            }

            // A configuration update is requested even when the device reports that nothing was
            // removed.
            var result = device.RemoveBinding(action);
            UpdateConfigRequested?.Invoke();
            return result;
        }

        public void OnChangeMapping(int index, RemoteControlUiAction actionType)
        {
            var device = GetAt(index);
            if (device == null)
            {
                Log.Warn("Device not found on index: {Index} for action: {ActionType}", index, actionType);
                return;
            }

            var deviceInterface = device.ConnectionType;

            // Clears any earlier rebind first, restoring the input types it had disabled, so only
            // one rebind is ever in progress.
            CancelPendingInputRebind();

            if (deviceInterface == RemoteDeviceConnectionType.Hid)
            {
                var inputAction = HidRemoteControlConfiguration.GetInputAction(actionType);
                if (inputAction == null)
                {
                    Log.Warn("Action not found from InputSystem: {ActionType}", actionType);
                    return;
                }

                if (device is not HidRemoteDevice hidRemoteDevice)
                {
                    Log.Warn("Device not found: {ActionType}", actionType);
                    return;
                }

                // Turns off normal handling of the scanned device's input type, so presses made
                // while scanning do not also drive the UI; RestoreInputTypes turns it back on.
                var scanType = GetScanUnityDeviceType(hidRemoteDevice);
                if (scanType != null)
                {
                    InputController.Instance?.DisableInputTypes(scanType);
                }

                // Only subscribe to keyboard and gamepad input
                anyKeyboardOrGamepadInputAction?.Enable();
            }

            // State is set only after every check has passed; an early return above leaves the
            // state that CancelPendingInputRebind just cleared.
            isChangingMapping = true;
            scanningInterface = deviceInterface;
            changingAction = actionType;
            changingIndex = index;
        }

        public void CancelPendingInputRebind()
        {
            // RestoreInputTypes must run before the state is cleared, because it reads
            // changingIndex to find which input type to re-enable.
            RestoreInputTypes();
            anyKeyboardOrGamepadInputAction?.Disable();
            ClearPendingInputRebindState();
        }

        private void ClearPendingInputRebindState()
        {
            scanningInterface = RemoteDeviceConnectionType.None;
            scannedCommand = RemoteControlCommandType.None;
            scannedHidPath = string.Empty;
            changingIndex = -1;
            changingAction = RemoteControlUiAction.None;
            isChangingMapping = false;
        }


        public void ConfirmScan(bool approved)
        {
            // A confirmation without an active, complete rebind just resets everything.
            if (!isChangingMapping || scanningInterface == RemoteDeviceConnectionType.None ||
                changingAction == RemoteControlUiAction.None)
            {
                CancelPendingInputRebind();
                return;
            }

            if (!approved)
            {
                RestoreInputTypes();
                anyKeyboardOrGamepadInputAction?.Disable();
                ClearPendingInputRebindState();
                return;
            }


            // The scanned value is applied through the path matching the interface that was
            // scanned; either rebind method logs and does nothing if no value was captured.
            if (scanningInterface == RemoteDeviceConnectionType.Ble)
            {
                RebindBleInput();
            }
            else
            {
                RebindHidInput(scannedHidPath);
            }

            // Same cleanup as a cancel: input types come back before the index is reset, then the
            // catch-all action is switched off.
            RestoreInputTypes();
            anyKeyboardOrGamepadInputAction?.Disable();
            ClearPendingInputRebindState();
        }

        private void RestoreInputTypes()
        {
            if (changingIndex < 0)
            {
                return;
            }

            // A BLE entry or an out-of-range index becomes null after the cast, so no input type
            // is changed.
            var scanType = GetScanUnityDeviceType(devices.ElementAtOrDefault(changingIndex) as HidRemoteDevice);

            if (scanType != null)
            {
                InputController.Instance?.EnableInputTypes(scanType);
            }
        }

        private static Type GetScanUnityDeviceType(HidRemoteDevice device)
        {
            // Maps the registry's HID type to the Unity device class that InputController enables
            // or disables; a null device or HidDeviceType.None gives null.
            return device?.HidDeviceType switch
            {
                HidDeviceType.Keyboard => typeof(Keyboard),
                HidDeviceType.Gamepad => typeof(Gamepad),
                HidDeviceType.Hid => typeof(UnityEngine.InputSystem.HID.HID),
                _ => null
            };
        }

        private static IDeviceInfo BuildHidDeviceInfo(InputDevice device)
        {
            // Missing manufacturer falls back to "Generic HID", and a missing product leaves the
            // model null.
            var manufacturer = !string.IsNullOrEmpty(device.description.manufacturer)
                ? device.description.manufacturer
                : "Generic HID";
            var model = !string.IsNullOrEmpty(device.description.product)
                ? device.description.product
                : null;

            // This info uses Unity's runtime deviceId, while the registry entry is keyed by the
            // persistent key from GetPersistentDeviceKey.
            return new DeviceInfo.DeviceInfoBuilder(ConnectionInterface.HID, device.deviceId.ToString())
                .WithName(device.displayName)
                .WithManufacturer(manufacturer)
                .WithModel(model)
                .WithSerial(device.description.serial)
                .WithHwRevision(device.description.version)
                .WithSourceTypes(DeviceSourceType.Mobile)
                .WithUnityInputDeviceInterfaceName(device.description.interfaceName)
                .WithUnityInputDeviceClass(device.description.deviceClass)
                .WithUnityInputDeviceCapabilities(device.description.capabilities)
                .Build();
        }
    }
}
