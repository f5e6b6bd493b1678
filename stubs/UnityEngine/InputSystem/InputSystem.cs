// Stand-in for UnityEngine.InputSystem.InputSystem (the engine's input system package): the list of
// devices, the device-change event, device usages and the registered processors. No hardware is
// read: the list holds only the devices added through AddDevice.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.InputSystem.Utilities;

namespace UnityEngine.InputSystem
{
    public static class InputSystem
    {
        private static readonly List<InputDevice> deviceList = new List<InputDevice>();
        private static readonly List<InputDevice> disconnectedList = new List<InputDevice>();
        private static readonly Dictionary<string, Type> processors = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase);

        public static event Action<InputDevice, InputDeviceChange> onDeviceChange;

        public static ReadOnlyArray<InputDevice> devices => new ReadOnlyArray<InputDevice>(deviceList.ToArray());

        /// <summary>
        /// Always empty in this stub, as nothing adds to the list; Unity lists devices that were
        /// unplugged and may reconnect.
        /// </summary>
        public static ReadOnlyArray<InputDevice> disconnectedDevices => new ReadOnlyArray<InputDevice>(disconnectedList.ToArray());

        public static TDevice AddDevice<TDevice>(string name = null) where TDevice : InputDevice, new()
        {
            var device = new TDevice();
            // The name argument only fills the display name in this stub; Unity's AddDevice makes
            // it the device's name.
            if (name != null)
                device.displayName = name;
            device.displayName ??= device.name;
            device.added = true;
            deviceList.Add(device);
            switch (device)
            {
                case Keyboard keyboard: Keyboard.current = keyboard; break;
                case Gamepad gamepad: Gamepad.current = gamepad; break;
                case Mouse mouse: Mouse.current = mouse; Pointer.current = mouse; break;
                case Touchscreen touchscreen: Touchscreen.current = touchscreen; Pointer.current = touchscreen; break;
                case Pen pen: Pen.current = pen; Pointer.current = pen; break;
            }
            onDeviceChange?.Invoke(device, InputDeviceChange.Added);
            return device;
        }

        public static void RemoveDevice(InputDevice device)
        {
            if (!deviceList.Remove(device))
                return;
            device.added = false;
            if (Keyboard.current == device) Keyboard.current = null;
            if (Gamepad.current == device) Gamepad.current = null;
            if (Mouse.current == device) Mouse.current = null;
            if (Touchscreen.current == device) Touchscreen.current = null;
            if (Pen.current == device) Pen.current = null;
            if (Pointer.current == device) Pointer.current = null;
            onDeviceChange?.Invoke(device, InputDeviceChange.Removed);
        }

        public static void DisableDevice(InputDevice device, bool keepSendingEvents = false)
        {
            if (!device.enabled)
                return;
            device.enabled = false;
            onDeviceChange?.Invoke(device, InputDeviceChange.Disabled);
        }

        public static void AddDeviceUsage(InputDevice device, string usage)
        {
            if (device.usageList.Contains(usage))
                return;
            device.usageList.Add(usage);
            onDeviceChange?.Invoke(device, InputDeviceChange.UsageChanged);
        }

        public static void RemoveDeviceUsage(InputDevice device, string usage)
        {
            if (device.usageList.Remove(usage))
                onDeviceChange?.Invoke(device, InputDeviceChange.UsageChanged);
        }

        // Registered under the type name less a "Processor" ending, as bindings name processors.
        public static void RegisterProcessor<T>(string name = null)
        {
            name ??= typeof(T).Name.EndsWith("Processor") ? typeof(T).Name.Substring(0, typeof(T).Name.Length - "Processor".Length) : typeof(T).Name;
            processors[name] = typeof(T);
        }

        public static Type TryGetProcessor(string name) => name != null && processors.TryGetValue(name, out var type) ? type : null;
    }
}
