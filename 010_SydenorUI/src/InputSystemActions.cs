/*
 * Creates the app's input actions in code instead of loading them: one InputActionAsset holds two
 * action maps, and each map is wrapped in a struct whose constructor adds every action by name and
 * type and keeps it in a property. The asset must exist before the maps and the maps before their
 * actions, which the constructor ensures. Callers turn all actions on or off together through the
 * asset. Dispose destroys the asset, after which no action from it should be used.
 */
using System;
using UnityEngine.InputSystem;

namespace Sydenor.UI
{
    /// <summary>
    /// The input actions of the app: the "UI" map that InputController and the remote-control
    /// configuration listen to, and the "Debug" map of the simulator keys. The maps start without
    /// bindings; HidRemoteControlConfiguration.Initialize adds the keyboard, gamepad and HID
    /// bindings.
    /// </summary>
    public class InputSystemActions : IDisposable
    {
        public InputSystemActions()
        {
            // The asset lives only in memory, and its name is the class name.
            asset = new InputActionAsset { name = nameof(InputSystemActions) };
            // Map names must be unique within one asset; each struct constructor adds its actions
            // to the map it is given.
            UI = new UIActions(asset.AddActionMap("UI"));
            Debug = new DebugActions(asset.AddActionMap("Debug"));
        }

        public InputActionAsset asset { get; }

        public UIActions UI { get; }

        public DebugActions Debug { get; }

        /// <summary>
        /// Enabling the asset enables every action in both maps; an action reports input only while
        /// it is enabled.
        /// </summary>
        public void Enable() => asset.Enable();

        public void Disable() => asset.Disable();

        /// <summary>
        /// UnityEngine.Object.Destroy removes the asset at the end of the frame, not at once.
        /// </summary>
        public void Dispose() => UnityEngine.Object.Destroy(asset);

        /// <summary>
        /// A readonly struct that holds only references, so its copies share the same map and
        /// actions.
        /// </summary>
        public readonly struct UIActions
        {
            private readonly InputActionMap map;

            public UIActions(InputActionMap map)
            {
                this.map = map;
                // PassThrough actions report every value change without button press handling,
                // which suits continuous input such as navigation, pointer position and scrolling;
                // Button actions report presses.
                Navigate = map.AddAction("Navigate", InputActionType.PassThrough);
                Submit = map.AddAction("Submit", InputActionType.Button);
                Cancel = map.AddAction("Cancel", InputActionType.Button);
                Tab = map.AddAction("Tab", InputActionType.Button);
                Click = map.AddAction("Click", InputActionType.PassThrough);
                Play = map.AddAction("Play", InputActionType.Button);
                ScrollWheel = map.AddAction("ScrollWheel", InputActionType.PassThrough);
                KeyC = map.AddAction("KeyC", InputActionType.Button);
                CreateSegmentDebug = map.AddAction("CreateSegmentDebug", InputActionType.Button);
                KeyN = map.AddAction("KeyN", InputActionType.Button);
                ToggleERG = map.AddAction("ToggleERG", InputActionType.Button);
                NavigationTrigger = map.AddAction("NavigationTrigger", InputActionType.Button);
                Point = map.AddAction("Point", InputActionType.PassThrough);
                ToggleDebugBar = map.AddAction("ToggleDebugBar", InputActionType.Button);
                Increase = map.AddAction("Increase", InputActionType.Button);
                Decrease = map.AddAction("Decrease", InputActionType.Button);
                Screenshot = map.AddAction("Screenshot", InputActionType.Button);
                Kudos = map.AddAction("Kudos", InputActionType.Button);
                HideInterface = map.AddAction("HideInterface", InputActionType.Button);
                SkipWorkoutSegment = map.AddAction("SkipWorkoutSegment", InputActionType.Button);
                CreateLap = map.AddAction("CreateLap", InputActionType.Button);
                ToggleChat = map.AddAction("ToggleChat", InputActionType.Button);
            }

            public InputAction Navigate { get; }
            public InputAction Submit { get; }
            public InputAction Cancel { get; }
            public InputAction Tab { get; }
            public InputAction Click { get; }
            public InputAction Play { get; }
            public InputAction ScrollWheel { get; }
            public InputAction KeyC { get; }
            public InputAction CreateSegmentDebug { get; }
            public InputAction KeyN { get; }
            public InputAction ToggleERG { get; }
            public InputAction NavigationTrigger { get; }
            public InputAction Point { get; }
            public InputAction ToggleDebugBar { get; }
            public InputAction Increase { get; }
            public InputAction Decrease { get; }
            public InputAction Screenshot { get; }
            public InputAction Kudos { get; }
            public InputAction HideInterface { get; }
            public InputAction SkipWorkoutSegment { get; }
            public InputAction CreateLap { get; }
            public InputAction ToggleChat { get; }

            /// <summary>
            /// Gives the underlying map, so a caller can enable, disable or inspect the UI actions
            /// without touching the Debug map.
            /// </summary>
            public InputActionMap Get() => map;
        }

        /// <summary>
        /// Unlike UIActions it keeps no map reference, so it has no Get; its map is reached only
        /// through the asset.
        /// </summary>
        public readonly struct DebugActions
        {
            public DebugActions(InputActionMap map)
            {
                // Action names must be unique within a map; these go into the Debug map, apart
                // from the UI actions.
                SimulatorToggle = map.AddAction("SimulatorToggle", InputActionType.Button);
                SimulatorDecreasePowerSmallStep = map.AddAction("SimulatorDecreasePowerSmallStep", InputActionType.Button);
                SimulatorIncreasePowerSmallStep = map.AddAction("SimulatorIncreasePowerSmallStep", InputActionType.Button);
                SimulatorDecreasePowerBigStep = map.AddAction("SimulatorDecreasePowerBigStep", InputActionType.Button);
                SimulatorIncreasePowerBigStep = map.AddAction("SimulatorIncreasePowerBigStep", InputActionType.Button);
                ToggleDebugBarWithNavigation = map.AddAction("ToggleDebugBarWithNavigation", InputActionType.Button);
            }

            public InputAction SimulatorToggle { get; }
            public InputAction SimulatorDecreasePowerSmallStep { get; }
            public InputAction SimulatorIncreasePowerSmallStep { get; }
            public InputAction SimulatorDecreasePowerBigStep { get; }
            public InputAction SimulatorIncreasePowerBigStep { get; }
            public InputAction ToggleDebugBarWithNavigation { get; }
        }
    }
}
