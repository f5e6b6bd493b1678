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

            internal InputControl activeControl;
            internal object activeValue;

            public InputControl control => activeControl;

            // The value the action had when the phase was entered; default when nothing actuated it.
            public TValue ReadValue<TValue>() where TValue : struct => activeValue is TValue value ? value : default;
        }

        private readonly List<InputBinding> bindingList = new List<InputBinding>();
        private int bindingPathsTaken;

        public InputActionMap actionMap { get; internal set; }

        // The paths given to AddBinding, then composites, in the order they were added.
        public UnityEngine.InputSystem.Utilities.ReadOnlyArray<InputBinding> bindings => new UnityEngine.InputSystem.Utilities.ReadOnlyArray<InputBinding>(SyncedBindings().ToArray());

        // Pressed when a control that one of its bindings names ("<Layout>/control") is pressed on a
        // device added to InputSystem.
        public bool IsPressed()
        {
            if (!enabled)
                return false;
            foreach (var binding in SyncedBindings())
            {
                var path = binding.overridePath ?? binding.path;
                var layoutEnd = path?.IndexOf('>') ?? -1;
                if (layoutEnd < 1 || !path.StartsWith("<") || layoutEnd + 2 > path.Length)
                    continue;
                var layout = path.Substring(1, layoutEnd - 1);
                var controlName = path.Substring(path.IndexOf('/', layoutEnd) + 1);
                foreach (var device in InputSystem.devices)
                {
                    for (var type = device.GetType(); type != null; type = type.BaseType)
                    {
                        if (!string.Equals(type.Name, layout, StringComparison.OrdinalIgnoreCase))
                            continue;
                        foreach (var control in device.controls)
                        {
                            if (string.Equals(control.name, controlName, StringComparison.OrdinalIgnoreCase) && control.IsPressed())
                                return true;
                        }
                    }
                }
            }
            return false;
        }

        public void Dispose()
        {
            Disable();
            performed = null;
        }

        internal List<InputBinding> SyncedBindings()
        {
            while (bindingPathsTaken < bindingPaths.Count)
                bindingList.Add(new InputBinding { path = bindingPaths[bindingPathsTaken++] });
            return bindingList;
        }

        internal void SetOverridePath(int bindingIndex, string path)
        {
            var list = SyncedBindings();
            var binding = list[bindingIndex];
            binding.overridePath = path;
            list[bindingIndex] = binding;
        }

        // No device drives actions here, so an action is never triggered, pressed or released in a
        // frame.
        public bool triggered => false;

        public bool WasPressedThisFrame() => false;

        public bool WasReleasedThisFrame() => false;
    }
}
