/*
 * Keeps a per-device table of remote-control UI action paths, saves it to PlayerPrefs as versioned
 * JSON, and mirrors it onto the UI action map of the Unity Input System. The table is keyed either
 * by a device type name or by a specific device id, and tagged paths carry that id as
 * "<Layout>{id}/control". Initialize loads the table and adds its paths as bindings where missing.
 * Rebinding goes through UpdateBindingFromInputSystem or RemoveBinding, which change the input
 * bindings first; RebuildFromInputSystem and SyncBinding then copy the resulting paths back into
 * the table and save it. The four navigate directions live in 2DVector composites on one Navigate
 * action and are addressed by block index, while other actions use plain bindings. Unbound slots
 * are kept as "<Layout>{id}/none" paths instead of being removed.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using NLog;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Controls;

namespace Sydenor.UI.Input
{
    /// <summary>
    /// Persistence, rebinding, and Input System integration for remote control HID bindings.
    /// </summary>
    public static class HidRemoteControlConfiguration
    {
        private static readonly NLog.ILogger Log = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Every enum value, None included, in ascending value order; callers that must not touch
        /// None check for it, and GetActionFromPath depends on this order.
        /// </summary>
        private static readonly RemoteControlUiAction[] Actions = (RemoteControlUiAction[])Enum.GetValues(typeof(RemoteControlUiAction));

        /// <summary>
        /// Resolved through the InputController singleton on every access, so nothing here that
        /// touches input may run before that instance and its actions exist.
        /// </summary>
        private static InputSystemActions InputActions => InputController.Instance.InputActions;
        /// <summary>
        /// The UI map holds every action this class binds to; all path lookups scan only this map.
        /// </summary>
        private static InputActionMap InputActionMap => InputActions.UI.Get();

        /// <summary>
        /// Stored next to the JSON; Initialize ignores any saved table whose stored version
        /// differs, so changing this value makes every previously saved table be ignored on the
        /// next load.
        /// </summary>
        private const int BindingsVersion = 2;
        private const string BindingsVersionKey = "hidBindingsVersion";
        private const string BindingsKey = "hidBindings";

        /// <summary>
        /// Directions that live as parts of the Navigate 2DVector composite rather than as plain
        /// bindings, so they take the composite code paths everywhere.
        /// </summary>
        private static readonly HashSet<RemoteControlUiAction> NavigateActions = new()
        {
            RemoteControlUiAction.NavigateUp,
            RemoteControlUiAction.NavigateDown,
            RemoteControlUiAction.NavigateLeft,
            RemoteControlUiAction.NavigateRight
        };

        /// <summary>
        /// Keyed by HidDeviceType name. An empty path means the action has no default on that
        /// device type and is skipped when bindings are applied.
        /// </summary>
        public static readonly Dictionary<string, Dictionary<RemoteControlUiAction, string>> Defaults = new()
        {
            [HidDeviceType.Keyboard.ToString()] = new Dictionary<RemoteControlUiAction, string>
            {
                [RemoteControlUiAction.NavigateDown] = "<Keyboard>/downArrow",
                [RemoteControlUiAction.NavigateLeft] = "<Keyboard>/leftArrow",
                [RemoteControlUiAction.NavigateRight] = "<Keyboard>/rightArrow",
                [RemoteControlUiAction.NavigateUp] = "<Keyboard>/upArrow",
                [RemoteControlUiAction.Back] = "<Keyboard>/escape",
                [RemoteControlUiAction.Select] = "<Keyboard>/returnKey",
                [RemoteControlUiAction.Screenshot] = "<Keyboard>/space",
                [RemoteControlUiAction.PauseResume] = "<Keyboard>/p",
                [RemoteControlUiAction.HideInterface] = "<Keyboard>/tab",
                [RemoteControlUiAction.SkipWorkoutSegment] = "<Keyboard>/rightShift",
                [RemoteControlUiAction.ToggleERGMode] = "<Keyboard>/backspace",
                [RemoteControlUiAction.Kudos] = "<Keyboard>/home",
                [RemoteControlUiAction.CreateLap] = "<Keyboard>/l",
                [RemoteControlUiAction.Increase] = "<Keyboard>/leftBracket",
                [RemoteControlUiAction.Decrease] = "<Keyboard>/rightBracket",
                [RemoteControlUiAction.ChatToggle] = "<Keyboard>/enter"
            },
            [HidDeviceType.Gamepad.ToString()] = new Dictionary<RemoteControlUiAction, string>
            {
                [RemoteControlUiAction.NavigateDown] = "<Gamepad>/dpad/down",
                [RemoteControlUiAction.NavigateLeft] = "<Gamepad>/dpad/left",
                [RemoteControlUiAction.NavigateRight] = "<Gamepad>/dpad/right",
                [RemoteControlUiAction.NavigateUp] = "<Gamepad>/dpad/up",
                [RemoteControlUiAction.Back] = "<Gamepad>/buttonEast",
                [RemoteControlUiAction.Select] = "<Gamepad>/buttonSouth",
                [RemoteControlUiAction.Screenshot] = "<Gamepad>/buttonNorth",
                [RemoteControlUiAction.PauseResume] = "<Gamepad>/leftTrigger",
                [RemoteControlUiAction.HideInterface] = "<Gamepad>/start",
                [RemoteControlUiAction.SkipWorkoutSegment] = "<Gamepad>/buttonWest",
                [RemoteControlUiAction.ToggleERGMode] = "<Gamepad>/select",
                [RemoteControlUiAction.Kudos] = "<Gamepad>/leftStickButton",
                [RemoteControlUiAction.CreateLap] = "<Gamepad>/rightTrigger",
                [RemoteControlUiAction.Increase] = "<Gamepad>/rightStickLeft",
                [RemoteControlUiAction.Decrease] = "<Gamepad>/rightStickRight",
                [RemoteControlUiAction.ChatToggle] = "<Gamepad>/rightStickUp"
            },
            [HidDeviceType.Hid.ToString()] = new Dictionary<RemoteControlUiAction, string>
            {
                [RemoteControlUiAction.NavigateDown] = "<HID>/hat/down",
                [RemoteControlUiAction.NavigateLeft] = "<HID>/hat/left",
                [RemoteControlUiAction.NavigateRight] = "<HID>/hat/right",
                [RemoteControlUiAction.NavigateUp] = "<HID>/hat/up",
                [RemoteControlUiAction.Back] = string.Empty,
                [RemoteControlUiAction.Select] = string.Empty,
                [RemoteControlUiAction.Screenshot] = string.Empty,
                [RemoteControlUiAction.PauseResume] = string.Empty,
                [RemoteControlUiAction.HideInterface] = string.Empty,
                [RemoteControlUiAction.SkipWorkoutSegment] = string.Empty,
                [RemoteControlUiAction.ToggleERGMode] = string.Empty,
                [RemoteControlUiAction.Kudos] = string.Empty,
                [RemoteControlUiAction.CreateLap] = string.Empty,
                [RemoteControlUiAction.Increase] = string.Empty,
                [RemoteControlUiAction.Decrease] = string.Empty,
                [RemoteControlUiAction.ChatToggle] = string.Empty
            }
        };

        /// <summary>
        /// Live table keyed by device type name or specific device id. It starts as a deep copy so
        /// edits never reach Defaults; its inner dictionaries are handed out as-is by GetBindings.
        /// </summary>
        private static Dictionary<string, Dictionary<RemoteControlUiAction, string>> Bindings { get; set; } = Clone(Defaults);

        /// <summary>
        /// Loads the saved table if its version matches, then registers it with the Input System:
        /// plain actions first, then the navigate directions per device entry. Paths that some
        /// binding in the map already has are not added again.
        /// </summary>
        public static void Initialize()
        {
            try
            {
                var bindingsJson = PlayerPrefs.GetString(BindingsKey, string.Empty);
                var savedVersion = PlayerPrefs.GetInt(BindingsVersionKey, 0);
                // An empty string means nothing was saved or ResetAllBindings ran, and a version
                // other than 2, including the 0 default when the key is missing, leaves the
                // current table, normally the defaults, in place.
                if (!string.IsNullOrEmpty(bindingsJson) && savedVersion == BindingsVersion)
                {
                    // The same converter Save uses is passed here so both sides read and write one
                    // format.
                    var loadedBindings = JsonConvert.DeserializeObject<Dictionary<string, Dictionary<RemoteControlUiAction, string>>>(
                        bindingsJson, new StringEnumConverter());
                    // A JSON literal null deserializes to null; the table is then left unchanged.
                    if (loadedBindings != null)
                    {
                        Bindings = loadedBindings;
                        Log.Info("Loaded HID bindings from preferences");
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception while reading or parsing falls back to a fresh copy of the
                // defaults rather than a half-loaded table.
                Log.Warn(ex, "Failed to parse HID bindings, using defaults: {Message}", ex.Message);
                Bindings = Clone(Defaults);
            }

            // Plain actions are registered first; the navigate directions are skipped because they
            // need a composite, built per device in the next loop.
            foreach (var action in Actions)
            {
                if (action == RemoteControlUiAction.None || NavigateActions.Contains(action))
                    continue;

                // GetValueOrDefault gives null for an action a device entry lacks, which
                // ApplyBindingsConfiguration treats as nothing to add.
                foreach (var deviceBindings in Bindings)
                    ApplyBindingsConfiguration(deviceBindings.Value.GetValueOrDefault(action), action);
            }

            // Each device entry gets its existing direction block overridden, or a new composite,
            // from its four stored paths; a missing direction arrives as null and either leaves
            // its slot alone or becomes a none path.
            foreach (var deviceBindings in Bindings)
            {
                var dict = deviceBindings.Value;
                dict.TryGetValue(RemoteControlUiAction.NavigateUp, out var up);
                dict.TryGetValue(RemoteControlUiAction.NavigateDown, out var down);
                dict.TryGetValue(RemoteControlUiAction.NavigateLeft, out var left);
                dict.TryGetValue(RemoteControlUiAction.NavigateRight, out var right);
                SetNavigationComposite(up, down, left, right);
            }
        }

        /// <summary>
        /// Adds path as a new binding on the action unless some action in the UI map already has a
        /// binding with exactly that path. Because ResolveFromInputSystem never matches paths
        /// containing "none", unbound "/none" entries are added each time, creating the placeholder
        /// slots FindEmptyBindingIndex later reuses.
        /// </summary>
        private static void ApplyBindingsConfiguration(string path, RemoteControlUiAction action)
        {
            if (string.IsNullOrEmpty(path))
                return;

            var (_, actionIndex) = ResolveFromInputSystem(path);
            if (actionIndex < 0)
                InputActionSetupExtensions.AddBinding(GetInputAction(action), path);
        }

        /// <summary>
        /// Unbinds one action for a device by overriding its input binding with
        /// "&lt;Layout&gt;{deviceId}/none", storing the same path and saving. Returns false when
        /// the device entry is missing or the stored path is already empty; returns true even when
        /// no matching input binding was found, since the stored path still changes.
        /// </summary>
        public static bool RemoveBinding(HidDeviceType hidType, RemoteControlUiAction action, string deviceId = null)
        {
            // Without an id the type name is used, which is the key of the untagged default
            // entries.
            deviceId ??= hidType.ToString();
            if (!Bindings.TryGetValue(deviceId, out var bindings))
                return false;

            if (!bindings.TryGetValue(action, out var path) || string.IsNullOrEmpty(path))
                return false;

            // Example: "<Gamepad>/buttonEast" for device "Pad1" gives "<Gamepad>{Pad1}/none". A
            // path with no "<...>" head gives an empty string, so the action is then stored as
            // empty.
            var nonePath = NonePath(ExtractLayoutPrefix(path), deviceId);

            if (NavigateActions.Contains(action))
            {
                var navAction = GetInputAction(action);
                // The device's direction block follows a composite head; the direction's offset
                // picks Up, Down, Left or Right within it.
                var navStart = navAction != null ? GetNavigationStartBindingIndex(navAction, deviceId) : -1;
                if (navStart >= 0 && navAction != null)
                    InputActionRebindingExtensions.ApplyBindingOverride(navAction, navStart + NavigateOffset(action), nonePath);
            }
            else
            {
                // The binding is found by its exact current path, tag included, in whichever
                // action of the map holds it first.
                var (inputAction, actionIndex) = ResolveFromInputSystem(path);
                if (inputAction != null && actionIndex >= 0)
                    InputActionRebindingExtensions.ApplyBindingOverride(inputAction, actionIndex, nonePath);
            }

            // Stored as the none path instead of being deleted, so the entry keeps its layout and
            // device tag.
            bindings[action] = nonePath;
            Save();
            return true;
        }

        /// <summary>
        /// Clears all saved bindings, reverting to code defaults on next load.
        /// Must be called before Initialize().
        /// </summary>
        public static void ResetAllBindings()
        {
            // Only the saved keys are deleted; the in-memory table and the Input System overrides
            // stay as they are until the next Initialize finds nothing to load.
            PlayerPrefs.DeleteKey(BindingsKey);
            PlayerPrefs.DeleteKey(BindingsVersionKey);
            PlayerPrefs.Save();
        }

        /// <summary>
        /// Builds the unbound path for a device, e.g. "&lt;HID&gt;" and "Pad1" give
        /// "&lt;HID&gt;{Pad1}/none". Returns empty when either part is missing, which is the case
        /// for Keyboard when the prefix comes from LayoutPrefixForType.
        /// </summary>
        private static string NonePath(string layoutPrefix, string deviceId)
        {
            if (string.IsNullOrEmpty(layoutPrefix) || string.IsNullOrEmpty(deviceId))
                return string.Empty;
            return layoutPrefix + "{" + deviceId + "}/none";
        }

        // Clears any other action that already uses this path, so no path is shared between actions.
        private static void ResetNonePath(string path)
        {
            // noneTarget keeps the layout and any tag of path, e.g. "<Gamepad>{Pad1}/buttonEast"
            // becomes "<Gamepad>{Pad1}/none".
            var noneTarget = NonePath(path);

            // Input System side: every binding in the map whose effective path equals path is
            // overridden, not only the first, composite parts included.
            foreach (var inputAction in InputActionMap.actions)
            {
                for (var i = 0; i < inputAction.bindings.Count; i++)
                {
                    var bindingPath = inputAction.bindings[i].overridePath ?? inputAction.bindings[i].path;
                    if (string.Equals(bindingPath, path, StringComparison.OrdinalIgnoreCase))
                        InputActionRebindingExtensions.ApplyBindingOverride(inputAction, i, noneTarget);
                }
            }

            // Stored side: the same replacement across every device entry, so the table agrees
            // with the input bindings even before the later resync.
            foreach (var (_, bindings) in Bindings)
            {
                foreach (RemoteControlUiAction a in Actions)
                {
                    if (bindings.TryGetValue(a, out var p) && string.Equals(p, path, StringComparison.OrdinalIgnoreCase))
                        bindings[a] = noneTarget;
                }
            }
        }

        /// <summary>Replaces everything after the first '/' with "none" (device prefix preserved: &lt;Gamepad&gt;/... → &lt;Gamepad&gt;/none).</summary>
        private static string NonePath(string path)
        {
            if (string.IsNullOrEmpty(path))
                return string.Empty;

            // lastIdx holds the first '/' position, so the whole "<Layout>{id}" head survives; a
            // path with no slash gives empty.
            var lastIdx = path.IndexOf('/');
            if (lastIdx < 0)
                return string.Empty;

            return path[..lastIdx] + "/none";
        }

        /// <summary>
        /// Empty counts as unbound, as does any path containing "/none", tagged or not; the match
        /// is case-insensitive and may sit anywhere in the path.
        /// </summary>
        public static bool IsUnboundPath(string path) =>
            string.IsNullOrEmpty(path) || path.Contains("/none", StringComparison.OrdinalIgnoreCase);

        /// <summary>
        /// Finds a reusable plain slot: the first binding with an empty path, whatever its layout,
        /// or the first /none binding whose path starts with layoutPrefix (any /none when
        /// layoutPrefix is null). Composite heads and parts are skipped, and -1 means no slot.
        /// Example: with "&lt;Gamepad&gt;", "&lt;Gamepad&gt;{Pad2}/none" matches but
        /// "&lt;HID&gt;{x}/none" does not; the match is by layout, not by device id.
        /// </summary>
        private static int FindEmptyBindingIndex(InputAction inputAction, string layoutPrefix = null)
        {
            for (var i = 0; i < inputAction.bindings.Count; i++)
            {
                var binding = inputAction.bindings[i];
                if (binding.isComposite || binding.isPartOfComposite) continue;
                var path = binding.overridePath ?? binding.path;
                if (string.IsNullOrEmpty(path))
                    return i;
                if (!path.Contains("/none", StringComparison.OrdinalIgnoreCase))
                    continue;
                if (layoutPrefix == null || path.StartsWith(layoutPrefix, StringComparison.OrdinalIgnoreCase))
                    return i;
            }

            return -1;
        }

        /// <summary>Returns the offset within a Navigate action's standalone-binding block, or 0 if not a navigate action.</summary>
        private static int NavigateOffset(RemoteControlUiAction action) => action switch
        {
            RemoteControlUiAction.NavigateUp => 0,
            RemoteControlUiAction.NavigateDown => 1,
            RemoteControlUiAction.NavigateLeft => 2,
            RemoteControlUiAction.NavigateRight => 3,
            _ => 0
        };

        /// <summary>
        /// Writes four direction paths onto the Navigate action. When a block for the paths' device
        /// follows a composite head, the four consecutive bindings from that index are overridden
        /// in Up, Down, Left, Right order, skipping empty inputs. Otherwise, if any direction is
        /// given, a new 2DVector composite is added. Nothing happens when Navigate is missing, or
        /// when no block exists and all four inputs are empty.
        /// </summary>
        private static void SetNavigationComposite(string up, string down, string left, string right)
        {
            var navigateActionUp = GetInputAction(RemoteControlUiAction.NavigateUp);
            if (navigateActionUp == null) return;

            // The first direction that yields an id decides the device; an untagged path yields
            // its layout name, e.g. "<Gamepad>/dpad/up" gives "Gamepad".
            var deviceId = ExtractDeviceId(up) ?? ExtractDeviceId(down) ?? ExtractDeviceId(left) ?? ExtractDeviceId(right);
            // With no id at all the block search is skipped, so a new composite is added if any
            // direction is set.
            var navigateStart = deviceId != null ? GetNavigationStartBindingIndex(navigateActionUp, deviceId) : -1;

            if (navigateStart >= 0)
            {
                if (!string.IsNullOrEmpty(up)) InputActionRebindingExtensions.ApplyBindingOverride(navigateActionUp, navigateStart, up);
                if (!string.IsNullOrEmpty(down)) InputActionRebindingExtensions.ApplyBindingOverride(navigateActionUp, navigateStart + 1, down);
                if (!string.IsNullOrEmpty(left)) InputActionRebindingExtensions.ApplyBindingOverride(navigateActionUp, navigateStart + 2, left);
                if (!string.IsNullOrEmpty(right)) InputActionRebindingExtensions.ApplyBindingOverride(navigateActionUp, navigateStart + 3, right);
            }
            else if (!string.IsNullOrEmpty(up) || !string.IsNullOrEmpty(down) || !string.IsNullOrEmpty(left) || !string.IsNullOrEmpty(right))
            {
                var layoutPrefix = ExtractLayoutPrefix(up) ?? ExtractLayoutPrefix(down) ??
                                   ExtractLayoutPrefix(left) ?? ExtractLayoutPrefix(right);

                // Example: deviceId "Pad1" and layout "<Gamepad>" turn an empty up into
                // "<Gamepad>{Pad1}/none", while a bound path passes through unchanged; with no
                // layout prefix the slot becomes empty.
                string Slot(string p) => IsUnboundPath(p) ? NonePath(layoutPrefix, deviceId) : p;

                // The composite gets "FilterLowValues" as its processors argument and parts named
                // Up, Down, Left and Right; GetActionFromPath relies on those part names.
                InputActionSetupExtensions.AddCompositeBinding(navigateActionUp, "2DVector", null, "FilterLowValues")
                    .With("Up", Slot(up))
                    .With("Down", Slot(down))
                    .With("Left", Slot(left))
                    .With("Right", Slot(right));
            }
        }

        /// <summary>
        /// Returns "&lt;LayoutType&gt;" from a path like "&lt;Gamepad&gt;/none",
        /// or null if the path has no layout prefix (e.g. "/buttonWest", "/none").
        /// </summary>
        private static string ExtractLayoutPrefix(string path)
        {
            if (string.IsNullOrEmpty(path)) return null;
            var end = path.IndexOf('>');
            if (end < 0) return null;          // "/buttonWest" — no layout prefix
            return path[..(end + 1)];           // include '>'
        }

        /// <summary>
        /// Writes the version key before the JSON and calls PlayerPrefs.Save even when
        /// serialization throws, so a failed write keeps the previous JSON under the current
        /// version.
        /// </summary>
        public static void Save()
        {
            PlayerPrefs.SetInt(BindingsVersionKey, BindingsVersion);
            try
            {
                var json = JsonConvert.SerializeObject(Bindings, new StringEnumConverter());
                PlayerPrefs.SetString(BindingsKey, json);
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Failed to save HID bindings: {Message}", ex.Message);
            }

            PlayerPrefs.Save();
        }

        /// <summary>
        /// Returns the live dictionary from the table when the key exists, so writes by the caller
        /// change the stored bindings without saving; an unknown key gets a new empty dictionary
        /// that is not stored.
        /// </summary>
        public static Dictionary<RemoteControlUiAction, string> GetBindings(HidDeviceType type, string deviceId = null) =>
            Bindings.TryGetValue(deviceId ?? type.ToString(), out var result) ? result : new Dictionary<RemoteControlUiAction, string>();

        /// <summary>Updates only the JSON suggestion side of a binding. The Input System path is authoritative for runtime input.</summary>
        public static void UpdateBinding(HidDeviceType type, string newPath, RemoteControlUiAction action, string deviceId = null)
        {
            // An unknown device key is ignored rather than created; entries come only from
            // loading, the defaults or AddDeviceConfiguration.
            if (!Bindings.TryGetValue(deviceId ?? type.ToString(), out var bindings))
                return;

            // Null is stored as empty, which IsUnboundPath treats as unbound.
            bindings[action] = newPath ?? string.Empty;
            Save();
        }

        /// <summary>
        /// Resets all bindings for a device that has default values, including clearing
        /// bindings for any default actions that were previously unbound.
        /// Previously user-added custom bindings are not touched.
        /// </summary>
        public static void ResetDevice(HidDeviceType type, string deviceId)
        {
            // Only types present in Defaults can be reset; others return at once.
            var typeKey = type.ToString();
            if (!Defaults.TryGetValue(typeKey, out var defaults))
                return;

            // The table key falls back to the type name, but tag injection and none paths below
            // use deviceId as passed, so a null id resets the untagged defaults.
            var key = deviceId ?? typeKey;
            Bindings.TryGetValue(key, out var currentBindings);
            var layoutPrefix = LayoutPrefixForType(type);

            foreach (var (action, defaultPath) in defaults)
            {
                // oldPath is what UpdateBindingFromInputSystem searches the Input System for; an
                // action with no stored path passes empty and is therefore placed into a free
                // slot.
                string oldPath = currentBindings != null && currentBindings.TryGetValue(action, out var p) ? p : string.Empty;
                // Example for Hid with id "Pad1": NavigateUp becomes "<HID>{Pad1}/hat/up", and
                // Back, whose default is empty, becomes "<HID>{Pad1}/none".
                string newPath = string.IsNullOrEmpty(defaultPath)
                    ? NonePath(layoutPrefix, deviceId)
                    : InjectDeviceTag(defaultPath, deviceId);
                // Each call resyncs the whole table and saves, so a reset costs one full rebuild
                // per default action.
                UpdateBindingFromInputSystem(oldPath, newPath, action, deviceId);
            }
        }

        /// <summary>
        /// Registers a device and initialises its bindings with defaults.
        /// If deviceId is provided, the device tag (&lt;Type&gt;{id}) is injected into each default path.
        /// No-op if the device is already registered.
        /// </summary>
        public static void AddDeviceConfiguration(HidDeviceType type, string deviceId = null)
        {
            if (type == HidDeviceType.None)
                return;

            var key = deviceId ?? type.ToString();
            // An existing entry, whether from defaults or loaded, is left untouched.
            if (Bindings.ContainsKey(key))
                return;

            // A shallow copy of the type's defaults, so the tagging below never edits Defaults.
            var bindings = new Dictionary<RemoteControlUiAction, string>(Defaults[type.ToString()]);

            if (deviceId != null)
            {
                var layoutPrefix = LayoutPrefixForType(type);
                // The keys are copied into a list so values can be reassigned without enumerating
                // the dictionary being written.
                foreach (var action in new List<RemoteControlUiAction>(bindings.Keys))
                {
                    // Example: "<Gamepad>/buttonEast" with "Pad1" becomes
                    // "<Gamepad>{Pad1}/buttonEast"; an empty default stays empty here and is
                    // replaced by the none path next.
                    var tagged = InjectDeviceTag(bindings[action], deviceId);
                    if (string.IsNullOrEmpty(tagged))
                        tagged = NonePath(layoutPrefix, deviceId);
                    bindings[action] = tagged;
                }
            }

            // Stored before AddNewBindings, which reads the entry back by key.
            Bindings[key] = bindings;
            AddNewBindings(key);
            Save();
        }

        /// <summary>
        /// Keyboard and any other type get an empty prefix, which makes NonePath(layoutPrefix,
        /// deviceId) return empty for them in ResetDevice and AddDeviceConfiguration.
        /// </summary>
        private static string LayoutPrefixForType(HidDeviceType type) => type switch
        {
            HidDeviceType.Gamepad => "<Gamepad>",
            HidDeviceType.Hid => "<HID>",
            _ => string.Empty
        };

        /// <summary>
        /// A missing device or action yields data for an empty path instead of null.
        /// </summary>
        public static RemoteControlBindingData GetBindingData(HidDeviceType hidType, RemoteControlUiAction action, string deviceId = null)
        {
            if (Bindings.TryGetValue(deviceId ?? hidType.ToString(), out var bindings) &&
                bindings.TryGetValue(action, out var path))
                return new RemoteControlBindingData(path);
            return new RemoteControlBindingData(string.Empty);
        }

        /// <summary>
        /// Makes the table mirror the Input System: every action is resynced for every device key,
        /// overwriting stored paths with what the bindings now hold, and the table is then saved.
        /// </summary>
        public static void RebuildFromInputSystem()
        {
            foreach (var action in Actions)
                foreach (var (deviceId, _) in Bindings)
                    SyncBinding(action, deviceId);

            Save();
        }

        /// <summary>Writes path onto the InputBinding for action (override or composite part).</summary>
        public static void UpdateBindingFromInputSystem(string oldPath, string newPath, RemoteControlUiAction action, string deviceId = null)
        {
            // Both paths are tagged with the device id, replacing any tag they carry, so they
            // match that device's tagged bindings; a null id leaves them as given.
            newPath = InjectDeviceTag(newPath, deviceId);
            oldPath = InjectDeviceTag(oldPath, deviceId);

            // Paths equal apart from case mean nothing to change, and no resync or save happens.
            if (string.Equals(oldPath, newPath, StringComparison.OrdinalIgnoreCase))
                return;

            // Ensure the binding is unique.
            ResetNonePath(newPath);

            // Directions are rewritten through the composite, while other actions reuse the
            // binding that holds oldPath.
            if (NavigateActions.Contains(action))
            {
                UpdateNavigationBinding(action, newPath, deviceId);
            }
            else
            {
                // oldPath is looked up across the whole map; an empty or /none oldPath never
                // resolves, so the branch below picks a slot instead.
                var (inputAction, actionIndex) = ResolveFromInputSystem(oldPath);
                if (inputAction == null)
                {
                    inputAction = GetInputAction(action);
                    // A free slot of newPath's layout is reused, so placeholders added at load
                    // time fill up before new bindings are created.
                    actionIndex = FindEmptyBindingIndex(inputAction, ExtractLayoutPrefix(newPath));
                    if (actionIndex < 0)
                    {
                        // No unbound "<Device>/none" slot found: add a fresh empty binding
                        // that the new path will be written into below.
                        InputActionSetupExtensions.AddBinding(inputAction, string.Empty);
                        // AddBinding appends, so the new binding has the last index.
                        actionIndex = inputAction.bindings.Count - 1;
                    }
                }

                InputActionRebindingExtensions.ApplyBindingOverride(inputAction, actionIndex, newPath);
            }

            // The table is rebuilt from the bindings instead of being set directly, so it also
            // records any slots ResetNonePath cleared.
            RebuildFromInputSystem();
        }

        /// <summary>Updates the slot in the Navigate composite and reassembles the composite, preserving peer directions.</summary>
        private static void UpdateNavigationBinding(RemoteControlUiAction action, string newPath, string deviceId)
        {
            // The other three directions come from the stored table, which ResetNonePath has
            // already updated; without a device id they are empty, so only the changed direction
            // is written into an existing block.
            var stored = deviceId != null && Bindings.TryGetValue(deviceId, out var b)
                ? b
                : new Dictionary<RemoteControlUiAction, string>();

            string PathFor(RemoteControlUiAction dir) =>
                dir == action
                    ? newPath
                    : (stored.TryGetValue(dir, out var p) ? p : string.Empty);

            SetNavigationComposite(
                PathFor(RemoteControlUiAction.NavigateUp),
                PathFor(RemoteControlUiAction.NavigateDown),
                PathFor(RemoteControlUiAction.NavigateLeft),
                PathFor(RemoteControlUiAction.NavigateRight));
        }

        /// <summary>
        /// Removes an injected device identifier from an Input System path.
        /// "&lt;Type&gt;{id}/..." → "&lt;Type&gt;/..."; any other path is returned unchanged.
        /// </summary>
        public static string StripDeviceTag(string path)
        {
            if (string.IsNullOrEmpty(path)) return path;

            // Tag sits right after the layout prefix: "<Type>{id}/rest"
            var layoutEnd = path.IndexOf('>');
            if (layoutEnd < 0 || layoutEnd + 1 >= path.Length || path[layoutEnd + 1] != '{')
                return path;

            // An unclosed tag leaves the path unchanged; a closed one is cut out, so
            // "<Gamepad>{Pad1}/dpad/up" becomes "<Gamepad>/dpad/up".
            var closeBrace = path.IndexOf('}', layoutEnd + 1);
            if (closeBrace >= 0)
                return path[..(layoutEnd + 1)] + path[(closeBrace + 1)..];

            return path;
        }

        /// <summary>
        /// Returns the text inside the first {...} anywhere in the path, or, for an untagged
        /// "&lt;Layout&gt;/..." path, the layout name, e.g. "&lt;Keyboard&gt;/space" gives
        /// "Keyboard", equal to the Keyboard type-name key. Callers compare the result with ordinal
        /// ==, so case matters. "{}" gives an empty id, while "&lt;&gt;/x" or a path without a
        /// prefix gives null.
        /// </summary>
        private static string ExtractDeviceId(string path)
        {
            if (string.IsNullOrEmpty(path)) return null;

            // Look for the tag anywhere: <Type>{id}/rest
            var tagOpen = path.IndexOf('{');
            if (tagOpen >= 0)
            {
                var tagClose = path.IndexOf('}', tagOpen + 1);
                if (tagClose > tagOpen) return path[(tagOpen + 1)..tagClose];
            }

            // Fallback: layout-prefixed path without tag — "<Device>/control" yields the layout name
            if (path[0] == '<')
            {
                var typeClose = path.IndexOf('>');
                if (typeClose > 1) return path.Substring(1, typeClose - 1);
            }

            return null;
        }

        /// <summary>
        /// Injects {deviceId} after the layout prefix in a path that has the base "&lt;Type&gt;"
        /// prefix, replacing an existing tag. Returns the path unchanged if deviceId is null/empty
        /// or the layout prefix is not found.
        ///
        /// "&lt;Device&gt;/rest"     → "&lt;Device&gt;{id}/rest"
        /// "&lt;Device&gt;{old}/rest" → "&lt;Device&gt;{id}/rest"
        /// </summary>
        private static string InjectDeviceTag(string path, string deviceId)
        {
            if (string.IsNullOrEmpty(deviceId) || string.IsNullOrEmpty(path)) return path;

            var layoutEnd = path.IndexOf('>');
            // A path with no "<Layout>" head is returned untouched.
            if (layoutEnd < 0) return path;

            var afterLayout = layoutEnd + 1;
            if (afterLayout < path.Length && path[afterLayout] == '{')
            {
                // Already has a tag — replace it in case the device was renamed
                var tagClose = path.IndexOf('}', afterLayout);
                if (tagClose >= 0)
                    return path[..afterLayout] + "{" + deviceId + "}" + path[(tagClose + 1)..];
            }

            // With no tag, or an unclosed one, the tag is inserted right after '>', e.g.
            // "<Gamepad>/none" with "Pad1" gives "<Gamepad>{Pad1}/none".
            return path[..afterLayout] + "{" + deviceId + "}" + path[afterLayout..];
        }

        /// <summary>
        /// Registers one table entry with the Input System: its four directions through
        /// SetNavigationComposite, then each other non-empty path as a new binding on its action
        /// unless some binding in the map already has that exact path. As in
        /// ApplyBindingsConfiguration, /none paths never resolve and so are added as placeholder
        /// bindings. Unknown keys are ignored.
        /// </summary>
        public static void AddNewBindings(string deviceId)
        {
            if (!Bindings.TryGetValue(deviceId, out var bindings))
                return;

            bindings.TryGetValue(RemoteControlUiAction.NavigateUp, out var up);
            bindings.TryGetValue(RemoteControlUiAction.NavigateDown, out var down);
            bindings.TryGetValue(RemoteControlUiAction.NavigateLeft, out var left);
            bindings.TryGetValue(RemoteControlUiAction.NavigateRight, out var right);
            SetNavigationComposite(up, down, left, right);

            var navigateSet = new HashSet<RemoteControlUiAction>
                { RemoteControlUiAction.NavigateUp, RemoteControlUiAction.NavigateDown, RemoteControlUiAction.NavigateLeft, RemoteControlUiAction.NavigateRight };

            foreach (var (action, path) in bindings)
            {
                if (navigateSet.Contains(action) || string.IsNullOrEmpty(path))
                    continue;

                var (inputAction, index) = ResolveFromInputSystem(path);
                if (inputAction == null && index < 0)
                {
                    inputAction = GetInputAction(action);
                    InputActionSetupExtensions.AddBinding(inputAction, path);
                }
            }
        }

        /// <summary>
        /// Copies the current binding of one action for one device back into the table. Directions
        /// are read by SyncNavigationBinding when their block is found; otherwise, and for every
        /// other action, the slot is cleared and set from the action's bindings whose device id
        /// equals deviceId, the last such binding winning.
        /// </summary>
        public static void SyncBinding(RemoteControlUiAction action, string deviceId)
        {
            // Navigate uses a 2DVector composite, not StandaloneInputBinding slots.
            if (SyncNavigationBinding(action, deviceId))
                return;

            if (action == RemoteControlUiAction.None)
                return;

            var inputAction = GetInputAction(action);
            if (inputAction == null)
                return;

            if (!Bindings.TryGetValue(deviceId, out var bindings))
                return;

            // Cleared first so an action with no binding for this device ends up stored as empty
            // rather than keeping a stale path.
            bindings[action] = string.Empty;
            foreach (var binding in inputAction.bindings)
            {
                var path = binding.overridePath ?? binding.path;
                // Ownership is decided by ExtractDeviceId: "<Gamepad>{Pad1}/buttonEast" belongs to
                // "Pad1" only, and "<Keyboard>/escape" to "Keyboard".
                if (!string.IsNullOrEmpty(path) && ExtractDeviceId(path) == deviceId)
                    bindings[action] = path;
            }
        }

        /// <summary>Reads standalone direction bindings from the Navigate action into the stored JSON slot.</summary>
        private static bool SyncNavigationBinding(RemoteControlUiAction action, string deviceId)
        {
            var inputAction = GetInputAction(action);
            // Only actions that map to the Navigate action are handled here; false sends every
            // other action to the plain path in SyncBinding.
            if (inputAction == null || inputAction.name != "Navigate")
                return false;

            if (!Bindings.TryGetValue(deviceId, out var bindings))
                return false;

            // The slot is cleared even if the block turns out to be missing; false is then
            // returned and SyncBinding fills it from its own scan.
            bindings[action] = string.Empty;

            var offset = action switch
            {
                RemoteControlUiAction.NavigateUp => 0,
                RemoteControlUiAction.NavigateDown => 1,
                RemoteControlUiAction.NavigateLeft => 2,
                RemoteControlUiAction.NavigateRight => 3,
                _ => -1
            };
            if (offset < 0) return false;

            var navigateStart = GetNavigationStartBindingIndex(inputAction, deviceId);
            if (navigateStart >= 0)
            {
                // Example: block start 5 with NavigateLeft reads the binding at index 7.
                var binding = inputAction.bindings[navigateStart + offset];
                var path = binding.overridePath ?? binding.path;
                // The slot stays empty when the binding at that offset carries another device id;
                // true is still returned because the block was found.
                if (ExtractDeviceId(path) == deviceId)
                    bindings[action] = path;
                return true;
            }

            return false;
        }

        /// <summary>Index of the first device-specific binding after the 2DVector composite for this device.</summary>
        private static int GetNavigationStartBindingIndex(InputAction inputAction, string deviceId)
        {
            var bindings = inputAction.bindings;
            // Once a composite head is seen the flag stays set, so bindings after any earlier
            // composite are searched too, and the first one whose device id matches becomes the
            // block start.
            var afterComposite = false;
            for (var i = 0; i < bindings.Count; i++)
            {
                var path = bindings[i].overridePath ?? bindings[i].path;
                if (string.IsNullOrEmpty(path))
                    continue;

                // A path starting with "2DVector" marks a composite head; empty paths were skipped
                // just above.
                if (path.StartsWith("2DVector", StringComparison.OrdinalIgnoreCase))
                {
                    afterComposite = true;
                    continue;
                }

                if (!afterComposite)
                    continue;

                // Example: bindings [2DVector, <Keyboard>/upArrow, ...] give 1 for "Keyboard"; a
                // "<Gamepad>{Pad1}/dpad/up" after a later head gives its own index for "Pad1".
                if (ExtractDeviceId(path) == deviceId)
                    return i;
            }

            return -1;
        }

        /// <summary>
        /// Copies each inner dictionary so the result can be edited without touching source; the
        /// path strings themselves are shared.
        /// </summary>
        private static Dictionary<string, Dictionary<RemoteControlUiAction, string>> Clone(Dictionary<string, Dictionary<RemoteControlUiAction, string>> source)
        {
            var result = new Dictionary<string, Dictionary<RemoteControlUiAction, string>>();
            foreach (var (key, value) in source)
                result[key] = new Dictionary<RemoteControlUiAction, string>(value);
            return result;
        }

        /// <summary>
        /// Finds the first binding in the UI map, by action order then binding index, whose
        /// override path, or path when there is no override, equals path ignoring case, tag
        /// included. Empty paths and any path containing "none" anywhere give (null, -1), so
        /// unbound placeholders are never matched.
        /// </summary>
        public static (InputAction, int) ResolveFromInputSystem(string path)
        {
            if (string.IsNullOrEmpty(path) || path.Contains("none", StringComparison.OrdinalIgnoreCase))
                return (null, -1);

            foreach (var inputAction in InputActionMap.actions)
            {
                for (var i = 0; i < inputAction.bindings.Count; i++)
                {
                    var binding = inputAction.bindings[i];
                    if (string.Equals(binding.overridePath ?? binding.path, path, StringComparison.OrdinalIgnoreCase))
                        return (inputAction, i);
                }
            }

            return (null, -1);
        }

        /// <summary>
        /// Returns the base HID type and optional device ID from an Input System path.
        /// For "&lt;Gamepad&gt;{Sony DualSense}/buttonEast" returns (Gamepad, "Sony DualSense").
        /// </summary>
        public static (HidDeviceType, string) GetBaseHidTypeFromPath(string path)
        {
            if (string.IsNullOrEmpty(path))
                return (HidDeviceType.None, null);

            HidDeviceType type;
            // The layout prefix is matched ignoring case; anything other than Keyboard, Gamepad or
            // HID gives (None, null).
            if (path.StartsWith("<Keyboard>", StringComparison.OrdinalIgnoreCase))
                type = HidDeviceType.Keyboard;
            else if (path.StartsWith("<Gamepad>", StringComparison.OrdinalIgnoreCase))
                type = HidDeviceType.Gamepad;
            else if (path.StartsWith("<HID>", StringComparison.OrdinalIgnoreCase))
                type = HidDeviceType.Hid;
            else
                return (HidDeviceType.None, null);

            // Only a non-empty tag right after the prefix counts as the id; "<Gamepad>{}/x" or an
            // untagged path falls back to the type name, the key untagged entries use in the
            // table.
            var layoutEnd = path.IndexOf('>');
            if (layoutEnd >= 0 && layoutEnd + 1 < path.Length && path[layoutEnd + 1] == '{')
            {
                var tagClose = path.IndexOf('}', layoutEnd + 2);
                if (tagClose > layoutEnd + 2)
                    return (type, path.Substring(layoutEnd + 2, tagClose - layoutEnd - 2));
            }

            return (type, type.ToString());
        }

        /// <summary>
        /// Returns the HID type and device ID for a path currently usable for UI navigation.
        /// Accepts keyboard paths and gamepad D-pad or unbound paths.
        /// </summary>
        public static (HidDeviceType, string) GetNavigationAcceptedHidType(string path)
        {
            if (string.IsNullOrEmpty(path))
                return (HidDeviceType.None, null);

            // The tag is removed only for the layout test, so tagged keyboard and D-pad paths are
            // accepted; the id is still read from the original path below.
            var stripped = StripDeviceTag(path);
            HidDeviceType type;
            // Any keyboard path passes, but among gamepad paths only D-pad controls and unbound
            // "<Gamepad>/none" do; HID paths, the hat defaults included, return None.
            if (stripped.StartsWith("<Keyboard>", StringComparison.OrdinalIgnoreCase))
            {
                type = HidDeviceType.Keyboard;
            }
            else if (stripped.StartsWith("<Gamepad>/dpad", StringComparison.OrdinalIgnoreCase) ||
                     stripped.StartsWith("<Gamepad>/none", StringComparison.OrdinalIgnoreCase))
            {
                type = HidDeviceType.Gamepad;
            }
            else
            {
                return (HidDeviceType.None, null);
            }

            var layoutEnd = path.IndexOf('>');
            if (layoutEnd >= 0 && layoutEnd + 1 < path.Length && path[layoutEnd + 1] == '{')
            {
                var tagClose = path.IndexOf('}', layoutEnd + 2);
                if (tagClose > layoutEnd + 2)
                    return (type, path.Substring(layoutEnd + 2, tagClose - layoutEnd - 2));
            }

            return (type, type.ToString());
        }

        /// <summary>
        /// Finds which UI action a path is bound to, after tagging it with deviceId. Actions are
        /// tried in enum order, and the first binding with an equal effective path wins.
        /// </summary>
        public static RemoteControlUiAction GetActionFromPath(string path, string deviceId = null)
        {
            if (string.IsNullOrEmpty(path))
                return RemoteControlUiAction.None;

            path = InjectDeviceTag(path, deviceId);
            foreach (var action in Actions)
            {
                var inputAction = GetInputAction(action);
                if (inputAction == null)
                    continue;

                foreach (var binding in inputAction.bindings)
                {
                    if (!string.Equals(binding.overridePath ?? binding.path, path, StringComparison.OrdinalIgnoreCase))
                        continue;

                    // All four directions share the Navigate action, so a composite part counts
                    // only for the direction matching the part's name; e.g. "<Gamepad>/dpad/left"
                    // in part "Left" is skipped by the other directions and returned for
                    // NavigateLeft.
                    if (binding.isPartOfComposite)
                    {
                        var expectedPart = action switch
                        {
                            RemoteControlUiAction.NavigateUp => "up",
                            RemoteControlUiAction.NavigateDown => "down",
                            RemoteControlUiAction.NavigateLeft => "left",
                            RemoteControlUiAction.NavigateRight => "right",
                            _ => null
                        };
                        if (expectedPart != null && !string.Equals(binding.name, expectedPart, StringComparison.OrdinalIgnoreCase))
                            continue;
                    }

                    return action;
                }
            }

            return RemoteControlUiAction.None;
        }

        /// <summary>
        /// Maps each UI action to an action in the UI map by name. The four directions all return
        /// the same Navigate action, and some names differ from the enum (PauseResume to Play,
        /// ToggleERGMode to ToggleERG, ChatToggle to ToggleChat); unlisted values look up their own
        /// enum name. FindAction yields null when no action has that name, which several callers
        /// check.
        /// </summary>
        public static InputAction GetInputAction(RemoteControlUiAction action) => action switch
        {
            RemoteControlUiAction.Select => InputActionMap.FindAction("Submit"),
            RemoteControlUiAction.Back => InputActionMap.FindAction("Cancel"),
            RemoteControlUiAction.NavigateUp => InputActionMap.FindAction("Navigate"),
            RemoteControlUiAction.NavigateDown => InputActionMap.FindAction("Navigate"),
            RemoteControlUiAction.NavigateLeft => InputActionMap.FindAction("Navigate"),
            RemoteControlUiAction.NavigateRight => InputActionMap.FindAction("Navigate"),
            RemoteControlUiAction.Increase => InputActionMap.FindAction("Increase"),
            RemoteControlUiAction.Decrease => InputActionMap.FindAction("Decrease"),
            RemoteControlUiAction.Screenshot => InputActionMap.FindAction("Screenshot"),
            RemoteControlUiAction.Kudos => InputActionMap.FindAction("Kudos"),
            RemoteControlUiAction.PauseResume => InputActionMap.FindAction("Play"),
            RemoteControlUiAction.HideInterface => InputActionMap.FindAction("HideInterface"),
            RemoteControlUiAction.SkipWorkoutSegment => InputActionMap.FindAction("SkipWorkoutSegment"),
            RemoteControlUiAction.ToggleERGMode => InputActionMap.FindAction("ToggleERG"),
            RemoteControlUiAction.CreateLap => InputActionMap.FindAction("CreateLap"),
            RemoteControlUiAction.ChatToggle => InputActionMap.FindAction("ToggleChat"),
            _ => InputActionMap.FindAction(action.ToString())
        };
    }
}
