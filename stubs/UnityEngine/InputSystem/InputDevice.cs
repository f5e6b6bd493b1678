// Stand-in for UnityEngine.InputSystem.InputDevice (the engine's input system package): a device
// with its id, description, usages and controls. InputSystem keeps the list of added devices.
using System.Collections.Generic;
using UnityEngine.InputSystem.Layouts;
using UnityEngine.InputSystem.Utilities;

namespace UnityEngine.InputSystem
{
    public class InputDevice : InputControl
    {
        private static int lastDeviceId;
        internal readonly List<InputControl> controls = new List<InputControl>();
        internal readonly List<string> usageList = new List<string>();

        public InputDevice() : this(null)
        {
        }

        protected InputDevice(string name) : base(name)
        {
            // Ids are handed out at construction in this stub; Unity assigns a device's id only
            // when the system adds it.
            deviceId = ++lastDeviceId;
            device = this;
            layout = GetType().Name;
        }

        public int deviceId { get; }

        public InputDeviceDescription description { get; set; }

        public string layout { get; set; }

        public string displayName { get; set; }

        public bool added { get; internal set; }

        public bool enabled { get; internal set; } = true;

        public ReadOnlyArray<InputControl> allControls => new ReadOnlyArray<InputControl>(controls.ToArray());

        public ReadOnlyArray<string> usages => new ReadOnlyArray<string>(usageList.ToArray());

        protected TControl AddControl<TControl>(TControl control) where TControl : InputControl
        {
            control.device = this;
            controls.Add(control);
            return control;
        }
    }
}
