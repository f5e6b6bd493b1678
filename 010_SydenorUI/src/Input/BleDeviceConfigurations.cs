/*
 * Maps the buttons of BLE remote controls to UI actions for each device, and stores user rebinds
 * in Unity PlayerPrefs as JSON. BleRemoteDevice holds only a device's identity. It sends every
 * read and edit to the static BleRemoteDeviceConfiguration, keyed by device id, which falls back
 * to a default table for the remote's type when the device has no stored map.
 * BleRemoteControlBindingData turns a bound command into an icon name and label for the UI.
 * Initialize loads saved maps, so lookups before it see only defaults. Each successful edit saves
 * the whole binding table at once.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;

using NLog;

using Sydenor.Backend.Device;
using Sydenor.Backend.Device.RemoteControl;

using PeldaRia.Logging;

using UnityEngine;

using ILogger = NLog.ILogger;

namespace Sydenor.UI.Input
{
    /// <summary>
    /// Display data for one remote command; the icon name and text are looked up again from the
    /// command alone on every read.
    /// </summary>
    public sealed class BleRemoteControlBindingData : IRemoteControlBindingData
    {
        /// <summary>
        /// Commands with no icon get an empty icon name. Commands absent from this table fall
        /// through to the fallback in GetDisplayInfo.
        /// </summary>
        private static readonly Dictionary<RemoteControlCommandType, BindingDisplayInfo> DisplayByCommand = new Dictionary<RemoteControlCommandType, BindingDisplayInfo>
        {
            [RemoteControlCommandType.Plus] = new BindingDisplayInfo(string.Empty, "+"),
            [RemoteControlCommandType.Minus] = new BindingDisplayInfo(string.Empty, "-"),
            [RemoteControlCommandType.Up] = new BindingDisplayInfo("icon-arrow-up", "Up"),
            [RemoteControlCommandType.Down] = new BindingDisplayInfo("icon-arrow-down", "Down"),
            [RemoteControlCommandType.Left] = new BindingDisplayInfo("icon-arrow-left", "Left"),
            [RemoteControlCommandType.Right] = new BindingDisplayInfo("icon-arrow-right", "Right"),
            [RemoteControlCommandType.A] = new BindingDisplayInfo(string.Empty, "A"),
            [RemoteControlCommandType.B] = new BindingDisplayInfo(string.Empty, "B"),
            [RemoteControlCommandType.X] = new BindingDisplayInfo(string.Empty, "X"),
            [RemoteControlCommandType.Y] = new BindingDisplayInfo(string.Empty, "Y"),
            [RemoteControlCommandType.Z] = new BindingDisplayInfo(string.Empty, "Z"),
            [RemoteControlCommandType.Square] = new BindingDisplayInfo(string.Empty, "Square"),
            [RemoteControlCommandType.Circle] = new BindingDisplayInfo(string.Empty, "Circle"),
            [RemoteControlCommandType.LTF] = new BindingDisplayInfo(string.Empty, "LTF"),
            [RemoteControlCommandType.LTB] = new BindingDisplayInfo(string.Empty, "LTB"),
            [RemoteControlCommandType.RTRD] = new BindingDisplayInfo(string.Empty, "R-"),
            [RemoteControlCommandType.RTIU] = new BindingDisplayInfo(string.Empty, "R+"),
            [RemoteControlCommandType.LFn] = new BindingDisplayInfo(string.Empty, "LFn"),
            [RemoteControlCommandType.RFn] = new BindingDisplayInfo(string.Empty, "RFn")
        };

        private RemoteControlType DeviceType { get; }

        private RemoteControlCommandType Command { get; }

        public BleRemoteControlBindingData(RemoteControlType deviceType, RemoteControlCommandType command)
        {
            DeviceType = deviceType;
            Command = command;
        }

        public string IconName => GetDisplayInfo(Command).IconName;

        public string Text => GetDisplayInfo(Command).Text;

        /// <summary>
        /// Table entries return their icon and text. Any other command gets no icon, and its enum
        /// name is used as the text.
        /// </summary>
        public static (string IconName, string Text) GetDisplayInfo(RemoteControlCommandType command)
        {
            if (DisplayByCommand.TryGetValue(command, out var info))
            {
                return (info.IconName, info.Text);
            }
            // Unknown gives empty text, so the UI shows no label instead of the word Unknown.
            return (string.Empty, command == RemoteControlCommandType.Unknown ? string.Empty : command.ToString());
        }
    }

    /// <summary>
    /// Binding state is not held here but in the static configuration under DeviceId, so two
    /// instances with the same id share bindings and see each other's edits.
    /// </summary>
    public class BleRemoteDevice : IRemoteDeviceData
    {
        public string Name { get; }

        public string DeviceId { get; }

        public RemoteDeviceConnectionType ConnectionType => RemoteDeviceConnectionType.Ble;

        public string DeviceType => RemoteControlType.ToString();

        public RemoteControlType RemoteControlType { get; }

        public IDeviceInfo DeviceInfo { get; }

        /// <summary>
        /// Resolved anew on each access, so edits made through the configuration show at once. The
        /// result may be the device's stored map, the shared default table for its type, or a
        /// temporary empty map.
        /// </summary>
        private Dictionary<RemoteControlCommandType, RemoteControlUiAction> ControlBindings =>
            BleRemoteDeviceConfiguration.GetBindings(DeviceId, RemoteControlType);

        public BleRemoteDevice(string name, string deviceId, RemoteControlType remoteControlType, IDeviceInfo deviceInfo = null)
        {
            Name = name;
            DeviceId = deviceId;
            RemoteControlType = remoteControlType;
            DeviceInfo = deviceInfo;
        }

        /// <summary>
        /// Commands with no binding yield None.
        /// </summary>
        public RemoteControlUiAction GetAction(RemoteControlCommandType command)
        {
            return ControlBindings.GetValueOrDefault(command, RemoteControlUiAction.None);
        }

        /// <summary>
        /// Reverse lookup that returns the first command bound to the action, in dictionary
        /// enumeration order, or null if none is. Maps edited through UpdateBinding keep at most
        /// one command per action.
        /// </summary>
        public IRemoteControlBindingData GetBindingData(RemoteControlUiAction action)
        {
            foreach (var kv in ControlBindings)
            {
                if (kv.Value == action)
                {
                    return new BleRemoteControlBindingData(RemoteControlType, kv.Key);
                }
            }
            return null;
        }

        /// <summary>
        /// False when the device has neither a stored map nor defaults for its type, or when no
        /// command is bound to the action.
        /// </summary>
        public bool RemoveBinding(RemoteControlUiAction actionType)
        {
            if (!BleRemoteDeviceConfiguration.RemoveAction(DeviceId, RemoteControlType, actionType)) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Restores the type's defaults for this device and saves at once.
        /// </summary>
        public void ResetBindings()
        {
            BleRemoteDeviceConfiguration.ResetDevice(DeviceId, RemoteControlType);
        }

        /// <summary>
        /// Returns false only when the device has no stored map and its type has no defaults.
        /// </summary>
        public bool UpdateBinding(RemoteControlUiAction actionType, RemoteControlCommandType command)
        {
            return BleRemoteDeviceConfiguration.UpdateBinding(DeviceId, RemoteControlType, actionType, command);
        }
    }

    public static class BleRemoteDeviceConfiguration
    {
        private static readonly ILogger Log = SydenorLogger.GetLogger();

        /// <summary>
        /// Per-device maps keyed by device id. A device appears here only after being loaded, reset
        /// or edited; until then lookups use Defaults. Each stored map is a complete copy, not a
        /// set of overrides merged with defaults, so later changes to Defaults don't reach devices
        /// already stored.
        /// </summary>
        private static Dictionary<string, Dictionary<RemoteControlCommandType, RemoteControlUiAction>> Bindings { get; set; } = new();

        /// <summary>
        /// Per-type starting maps shared by all devices of a type. The editing paths copy a table
        /// before changing it, so these stay as written.
        /// </summary>
        private static readonly Dictionary<RemoteControlType, Dictionary<RemoteControlCommandType, RemoteControlUiAction>> Defaults = new()
        {
            { RemoteControlType.SmartTrainer, new Dictionary<RemoteControlCommandType, RemoteControlUiAction>
            {
                { RemoteControlCommandType.Plus, RemoteControlUiAction.Increase },
                { RemoteControlCommandType.Minus, RemoteControlUiAction.Decrease },
                { RemoteControlCommandType.Up, RemoteControlUiAction.NavigateUp },
                { RemoteControlCommandType.Down, RemoteControlUiAction.NavigateDown },
                { RemoteControlCommandType.Left, RemoteControlUiAction.NavigateLeft },
                { RemoteControlCommandType.Right, RemoteControlUiAction.NavigateRight },
                { RemoteControlCommandType.A, RemoteControlUiAction.Select },
                { RemoteControlCommandType.B, RemoteControlUiAction.Back },
                { RemoteControlCommandType.Z, RemoteControlUiAction.Screenshot },
                { RemoteControlCommandType.Y, RemoteControlUiAction.Kudos }
            }},
            { RemoteControlType.RC1, new Dictionary<RemoteControlCommandType, RemoteControlUiAction>
            {
                { RemoteControlCommandType.RTRD, RemoteControlUiAction.Kudos },
                { RemoteControlCommandType.RTIU, RemoteControlUiAction.HideInterface },
            }},
            { RemoteControlType.Smartdiee, new Dictionary<RemoteControlCommandType, RemoteControlUiAction>
            {
                { RemoteControlCommandType.RTIU, RemoteControlUiAction.HideInterface },
                { RemoteControlCommandType.LTB, RemoteControlUiAction.SkipWorkoutSegment },
                { RemoteControlCommandType.LTF, RemoteControlUiAction.Screenshot },
                { RemoteControlCommandType.RTRD, RemoteControlUiAction.Kudos }
            }},
            { RemoteControlType.SiteDesktop, new Dictionary<RemoteControlCommandType, RemoteControlUiAction>
            {
                { RemoteControlCommandType.RFn, RemoteControlUiAction.Increase },
                { RemoteControlCommandType.LFn, RemoteControlUiAction.Decrease },
                { RemoteControlCommandType.Up, RemoteControlUiAction.NavigateUp },
                { RemoteControlCommandType.Down, RemoteControlUiAction.NavigateDown },
                { RemoteControlCommandType.Left, RemoteControlUiAction.NavigateLeft },
                { RemoteControlCommandType.Right, RemoteControlUiAction.NavigateRight },
                { RemoteControlCommandType.A, RemoteControlUiAction.Select },
                { RemoteControlCommandType.B, RemoteControlUiAction.Back },
                { RemoteControlCommandType.Z, RemoteControlUiAction.Screenshot },
                { RemoteControlCommandType.Y, RemoteControlUiAction.Kudos }
            }},
            { RemoteControlType.Generic, new Dictionary<RemoteControlCommandType, RemoteControlUiAction>
            {
                { RemoteControlCommandType.Plus, RemoteControlUiAction.Increase },
                { RemoteControlCommandType.Minus, RemoteControlUiAction.Decrease },
                { RemoteControlCommandType.Up, RemoteControlUiAction.NavigateUp },
                { RemoteControlCommandType.Down, RemoteControlUiAction.NavigateDown },
                { RemoteControlCommandType.Left, RemoteControlUiAction.NavigateLeft },
                { RemoteControlCommandType.Right, RemoteControlUiAction.NavigateRight },
                { RemoteControlCommandType.A, RemoteControlUiAction.Select },
                { RemoteControlCommandType.B, RemoteControlUiAction.Back },
                { RemoteControlCommandType.Z, RemoteControlUiAction.Screenshot },
                { RemoteControlCommandType.Y, RemoteControlUiAction.Kudos }
            }},
            { RemoteControlType.Sterzo, new Dictionary<RemoteControlCommandType, RemoteControlUiAction>
            {
                { RemoteControlCommandType.Plus, RemoteControlUiAction.Increase },
                { RemoteControlCommandType.Minus, RemoteControlUiAction.Decrease }
            }},
            { RemoteControlType.StzBoard, new Dictionary<RemoteControlCommandType, RemoteControlUiAction>
            {
                { RemoteControlCommandType.Plus, RemoteControlUiAction.Increase },
                { RemoteControlCommandType.Minus, RemoteControlUiAction.Decrease }
            }}
        };

        /// <summary>
        /// Stored JSON is loaded only when its saved version equals this value. A missing version
        /// reads as 0, so the stored rebinds are ignored until the next Save overwrites them.
        /// </summary>
        private const int BindingsVersion = 3;
        private const string BindingsVersionKey = "bleBindingsVersion";
        private const string BindingsKey = "bleBindings";

        public static void Initialize()
        {
            // Replaced first so that a second Initialize keeps nothing from memory, and so that a
            // parse failure leaves the table empty, with every device on defaults.
            Bindings = new Dictionary<string, Dictionary<RemoteControlCommandType, RemoteControlUiAction>>();
            try
            {
                var json = PlayerPrefs.GetString(BindingsKey, string.Empty);
                var version = PlayerPrefs.GetInt(BindingsVersionKey, 0);
                if (!string.IsNullOrEmpty(json) && version == BindingsVersion)
                {
                    // Expects the same shape that Save writes: device id to a map of command to
                    // action.
                    var loaded = JsonSerializer.Deserialize<Dictionary<string, Dictionary<RemoteControlCommandType, RemoteControlUiAction>>>(json);
                    if (loaded != null && loaded.Count > 0)
                    {
                        foreach (var deviceEntry in loaded)
                        {
                            // A device whose value is JSON null is skipped and stays on defaults.
                            if (deviceEntry.Value == null)
                            {
                                continue;
                            }
                            // Each device gets its own fresh map, filled entry by entry from the
                            // loaded data.
                            if (!Bindings.TryGetValue(deviceEntry.Key, out var map))
                            {
                                map = new Dictionary<RemoteControlCommandType, RemoteControlUiAction>();
                                Bindings[deviceEntry.Key] = map;
                            }
                            foreach (var kv in deviceEntry.Value)
                            {
                                map[kv.Key] = kv.Value;
                            }
                        }
                    }
                    
                    // Logs the raw JSON even when it held no usable device entries.
                    Log.Info("Loaded remote control bindings: {RemoteControlJson}", json);
                }
            }
            catch (Exception e)
            {
                // Any exception in reading or parsing is logged and swallowed; the app continues
                // with the empty table and therefore with defaults.
                Log.Warn(e, "Failed to parse remote control rebinds: {Message}", e.Message);
            }
        }

        /// <summary>
        /// Same lookup as BleRemoteDevice.GetAction, for callers that have no device instance.
        /// </summary>
        public static RemoteControlUiAction GetCommandAction(string deviceId, RemoteControlType type, RemoteControlCommandType command)
        {
            return GetBindings(deviceId, type).GetValueOrDefault(command, RemoteControlUiAction.None);
        }

        public static void Save()
        {
            // Serializes every device's map each time. The version is written next to it so that
            // the next Initialize accepts the data.
            var json = JsonSerializer.Serialize(Bindings);
            Log.Info("SaveRemoteControlMapping: {RemoteControlMappingJson}", json);
            PlayerPrefs.SetString(BindingsKey, json);
            PlayerPrefs.SetInt(BindingsVersionKey, BindingsVersion);
            PlayerPrefs.Save();
        }

        /// <summary>
        /// Clears only the stored keys; the in-memory Bindings remain, so this session keeps its
        /// custom maps, and a later Save writes them back.
        /// </summary>
        public static void ResetAllBindings()
        {
            PlayerPrefs.DeleteKey(BindingsKey);
            PlayerPrefs.DeleteKey(BindingsVersionKey);
            PlayerPrefs.Save();
        }

        /// <summary>
        /// Lookup order: the device's stored map, then its type's defaults, then a new empty map.
        /// The returned dictionary can be the live stored map or the shared default table, so
        /// writes to it reach that shared state directly, without a Save.
        /// </summary>
        public static Dictionary<RemoteControlCommandType, RemoteControlUiAction> GetBindings(string deviceId, RemoteControlType type)
        {
            if (Bindings.TryGetValue(deviceId, out var existing))
            {
                return existing;
            }
            if (Defaults.TryGetValue(type, out var defaults))
            {
                return defaults;
            }
            // For a type with no defaults and no stored map, every command resolves to None.
            return new Dictionary<RemoteControlCommandType, RemoteControlUiAction>();
        }

        public static void ResetDevice(string deviceId, RemoteControlType type)
        {
            if (Defaults.TryGetValue(type, out var defaults))
            {
                // A copy, so later edits to this device leave the shared default table unchanged.
                Bindings[deviceId] = new Dictionary<RemoteControlCommandType, RemoteControlUiAction>(defaults);
            }
            else
            {
                // With no defaults for the type, dropping the stored map sends lookups to an empty
                // map.
                Bindings.Remove(deviceId);
            }
            Save();
        }

        public static bool UpdateBinding(string deviceId, RemoteControlType type, RemoteControlUiAction action, RemoteControlCommandType command)
        {
            // The first edit to a device copies its type's defaults into a stored map. A type
            // without defaults can't be rebound, and false is returned without saving.
            if (!Bindings.TryGetValue(deviceId, out var map))
            {
                if (!Defaults.TryGetValue(type, out var defaults))
                {
                    return false;
                }
                map = new Dictionary<RemoteControlCommandType, RemoteControlUiAction>(defaults);
                Bindings[deviceId] = map;
            }
            // Loops over a copy of the keys, because removing from a Dictionary while enumerating
            // it throws. Every command already bound to the action is unbound, so the action ends
            // with one command.
            foreach (var kv in new List<RemoteControlCommandType>(map.Keys))
            {
                if (map[kv] == action)
                {
                    map.Remove(kv);
                }
            }
            // Overwrites the command's previous action. Example: with SmartTrainer defaults,
            // UpdateBinding(Kudos, A) removes Y and turns A from Select into Kudos, leaving Select
            // with no command and Y unbound.
            map[command] = action;
            Save();
            return true;
        }

        public static bool RemoveAction(string deviceId, RemoteControlType type, RemoteControlUiAction action)
        {
            if (!Bindings.TryGetValue(deviceId, out var map))
            {
                if (!Defaults.TryGetValue(type, out var defaults))
                {
                    return false;
                }
                // This copy is stored even when the action turns out not to be bound; in that case
                // it stays in memory and false is returned without a Save.
                map = new Dictionary<RemoteControlCommandType, RemoteControlUiAction>(defaults);
                Bindings[deviceId] = map;
            }
            // Nullable so that "not found" is distinct from every command value. The loop stops at
            // the first match, so only one command is unbound.
            RemoteControlCommandType? key = null;
            foreach (var kv in map)
            {
                if (kv.Value == action)
                {
                    key = kv.Key;
                    break;
                }
            }
            if (key == null)
            {
                return false;
            }
            map.Remove(key.Value);
            // Saved only when something was actually removed.
            Save();
            return true;
        }
    }
}
