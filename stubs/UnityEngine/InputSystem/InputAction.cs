// Stand-in for UnityEngine.InputSystem.InputAction (the engine's input system package): a named
// action with its binding paths, enabled or disabled, and the callbacks for its phases. There are
// no input devices here, so nothing performs it.
using System;
using System.Collections.Generic;

namespace UnityEngine.InputSystem
{
    public sealed class InputAction
    {
        internal readonly List<string> bindingPaths = new List<string>();

        public InputAction(string name = null, InputActionType type = default, string binding = null)
        {
            this.name = name;
            this.type = type;
            if (!string.IsNullOrEmpty(binding))
                bindingPaths.Add(binding);
        }

        public string name { get; }

        public InputActionType type { get; }

        public bool enabled { get; private set; }

        public event Action<CallbackContext> performed;

        public void Enable() => enabled = true;

        public void Disable() => enabled = false;

        public override string ToString() => name ?? "<Unnamed>";

        // What a phase callback is told.
        public struct CallbackContext
        {
            internal CallbackContext(InputAction action)
            {
                this.action = action;
            }

            public InputAction action { get; }
        }

        // No device drives actions here, so an action is never triggered, pressed or released in a
        // frame.
        public bool triggered => false;

        public bool WasPressedThisFrame() => false;

        public bool WasReleasedThisFrame() => false;
    }
}
