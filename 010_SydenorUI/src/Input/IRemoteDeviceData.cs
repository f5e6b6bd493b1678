/*
 * Defines the contract for remote input devices and the binding data that turns an input-control
 * path into an icon name and a label for display. RemoteControlBindingData stores one path and, on
 * each read of IconName or Text, trims it and looks it up in a case-insensitive table of keyboard
 * and gamepad paths. Paths not in the table get an empty icon name and a label taken from the last
 * path segment. BindingDisplayInfo holds one table entry.
 */
using System.Linq;
using Sydenor.Backend.Device;

namespace Sydenor.UI.Input
{
    /// <summary>
    /// Immutable icon-name and label pair, used as the value type of the path table in
    /// RemoteControlBindingData.
    /// </summary>
    public sealed class BindingDisplayInfo
    {
        public BindingDisplayInfo(string iconName, string text)
        {
            IconName = iconName;
            Text = text;
        }

        public string IconName { get; }
        public string Text { get; }
    }

    public interface IRemoteDeviceData
    {
        string Name { get; }
        string DeviceId { get; }

        RemoteDeviceConnectionType ConnectionType { get; }
        string DeviceType { get; }

        /// <summary>
        /// Device info received from the PC client (if available).
        /// </summary>
        IDeviceInfo DeviceInfo { get; }

        IRemoteControlBindingData GetBindingData(RemoteControlUiAction action);

        bool RemoveBinding(RemoteControlUiAction actionType);

        void ResetBindings();

        /// <summary>
        /// Gets the stable identifier for this device.
        /// This is used for action mapping persistence.
        /// </summary>
        /// <returns>A stable device identifier string.</returns>
        public string GetDeviceId()
        {
            // Implementers that declare their own public GetDeviceId, as HidRemoteDevice does,
            // replace this default; any other implementer returns an empty string here.
            return string.Empty;
        }
    }

    /// <summary>
    /// Represents binding information for a remote control action, containing the input path configuration.
    /// This class provides immutable binding data used by remote control devices to determine which input controls trigger specific actions.
    /// </summary>
    public sealed class RemoteControlBindingData : IRemoteControlBindingData
    {
        public RemoteControlBindingData(string path)
        {
            Path = path;
        }

        public string Path { get; private set; }

        /// <summary>
        /// IconName and Text each redo the full lookup on every read, since nothing is cached;
        /// IconName is empty for any path missing from the table.
        /// </summary>
        public string IconName => GetDisplayInfo(Path).Item1;

        public string Text => GetDisplayInfo(Path).Item2;

        /// <summary>
        /// Keys compare ignoring case, so "&lt;keyboard&gt;/PERIOD" finds the same entry as
        /// "&lt;Keyboard&gt;/period".
        /// </summary>
        private static readonly System.Collections.Generic.Dictionary<string, BindingDisplayInfo> DisplayByPath =
            new System.Collections.Generic.Dictionary<string, BindingDisplayInfo>(System.StringComparer
                .OrdinalIgnoreCase)
            {
                // Keyboard
                ["<Keyboard>/period"] = new("keyboard_period", "."),
                ["<Keyboard>/comma"] = new("keyboard_comma", ","),
                ["<Keyboard>/numpadPlus"] = new("keyboard_numpad_plus", "+"),
                ["<Keyboard>/numpadMinus"] = new("keyboard_numpad_minus", "-"),
                ["<Keyboard>/upArrow"] = new("icon-arrow-up", "Up"),
                ["<Keyboard>/downArrow"] = new("icon-arrow-down", "Down"),
                ["<Keyboard>/leftArrow"] = new("icon-arrow-left", "Left"),
                ["<Keyboard>/rightArrow"] = new("icon-arrow-right", "Right"),
                ["<Keyboard>/enter"] = new("keyboard_enter", "Enter"),
                ["<Keyboard>/escape"] = new("keyboard_escape", "Esc"),
                ["<Keyboard>/s"] = new("keyboard_s", "S"),
                ["<Keyboard>/k"] = new("keyboard_k", "K"),
                ["<Keyboard>/e"] = new("keyboard_e", "E"),
                ["<Keyboard>/h"] = new("keyboard_h", "H"),
                ["<Keyboard>/w"] = new("keyboard_w", "W"),
                ["<Keyboard>/l"] = new("keyboard_l", "L"),
                ["<Keyboard>/t"] = new("keyboard_t", "T"),
                ["<Keyboard>/space"] = new("keyboard_space", "Space"),

                // Gamepad
                ["<Gamepad>/leftTrigger"] = new("gamepad_trigger_left", "LT"),
                ["<Gamepad>/rightTrigger"] = new("gamepad_trigger_right", "RT"),
                ["<Gamepad>/dpad/down"] = new("gamepad_dpad_down", "D-Pad Down"),
                ["<Gamepad>/dpad/up"] = new("gamepad_dpad_up", "D-Pad Up"),
                ["<Gamepad>/dpad/right"] = new("gamepad_dpad_right", "D-Pad Right"),
                ["<Gamepad>/dpad/left"] = new("gamepad_dpad_left", "D-Pad Left"),
                ["<Gamepad>/buttonSouth"] = new("gamepad_button_south", "A / Cross"),
                ["<Gamepad>/buttonEast"] = new("gamepad_button_east", "B / Circle"),
                ["<Gamepad>/buttonNorth"] = new("gamepad_button_north", "Y / Triangle"),
                ["<Gamepad>/buttonWest"] = new("gamepad_button_west", "X / Square"),
            };

        /// <summary>
        /// The first tuple element carries the icon name despite being called kind. Example: "
        /// &lt;Gamepad&gt;/buttonSouth " trims to a table key and yields ("gamepad_button_south",
        /// "A / Cross").
        /// </summary>
        public static (string kind, string text) GetDisplayInfo(string path)
        {
            var normalized = NormalizePath(path);
            if (DisplayByPath.TryGetValue(normalized, out var info))
            {
                return (info.IconName, info.Text);
            }

            return (string.Empty, BuildFallbackText(normalized));
        }

        /// <summary>
        /// Null, empty or whitespace-only input becomes an empty string, so the dictionary lookup
        /// is never handed a null key.
        /// </summary>
        private static string NormalizePath(string path)
        {
            return string.IsNullOrWhiteSpace(path) ? string.Empty : path.Trim();
        }

        private static string BuildFallbackText(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return string.Empty;
            }

            var lastSlash = path.LastIndexOf('/');
            // A path with no slash, or one that ends in a slash such as "<Keyboard>/", is returned
            // whole as its own label.
            if (lastSlash < 0 || lastSlash >= path.Length - 1)
            {
                return path;
            }

            // Example: "<Keyboard>/f5" yields "f5", while "<Gamepad>/none" yields an empty string,
            // so that binding shows no label.
            var key = path.Substring(lastSlash + 1);
            return key.Equals("none", System.StringComparison.OrdinalIgnoreCase) ? string.Empty : key;
        }
    }
}
