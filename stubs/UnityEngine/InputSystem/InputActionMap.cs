// Stand-in for UnityEngine.InputSystem.InputActionMap (the engine's input system package): a named
// set of actions, enabled together, optionally restricted to some devices.
using System;
using System.Collections.Generic;
using UnityEngine.InputSystem.Utilities;

namespace UnityEngine.InputSystem
{
    public sealed class InputActionMap : IDisposable
    {
        internal readonly List<InputAction> actionList = new List<InputAction>();

        public InputActionMap(string name = null)
        {
            this.name = name;
        }

        public string name { get; }

        public InputActionAsset asset { get; internal set; }

        public ReadOnlyArray<InputAction> actions => new ReadOnlyArray<InputAction>(actionList.ToArray());

        // Null lets the map use every device.
        public ReadOnlyArray<InputDevice>? devices { get; set; }

        public bool enabled { get; private set; }

        // Matches by name, case-insensitively, as the engine does; null when no action has the name.
        public InputAction FindAction(string actionNameOrId, bool throwIfNotFound = false)
        {
            foreach (var action in actionList)
            {
                if (string.Equals(action.name, actionNameOrId, StringComparison.OrdinalIgnoreCase))
                    return action;
            }
            if (throwIfNotFound)
                throw new ArgumentException($"No action '{actionNameOrId}' in map '{name}'", nameof(actionNameOrId));
            return null;
        }

        public void Enable()
        {
            foreach (var action in actionList)
                action.Enable();
            enabled = true;
        }

        public void Disable()
        {
            foreach (var action in actionList)
                action.Disable();
            enabled = false;
        }

        public void Dispose() => Disable();

        public override string ToString() => name ?? "<Unnamed Map>";
    }
}
