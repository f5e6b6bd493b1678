// Stand-in for UnityEngine.InputSystem.InputActionAsset (the engine's input system package): the
// asset holding a set of action maps.
using System;
using System.Collections.Generic;
using UnityEngine.InputSystem.Utilities;

namespace UnityEngine.InputSystem
{
    public class InputActionAsset : ScriptableObject
    {
        internal readonly List<InputActionMap> mapList = new List<InputActionMap>();

        public ReadOnlyArray<InputActionMap> actionMaps => new ReadOnlyArray<InputActionMap>(mapList.ToArray());

        /// <summary>
        /// Only names match in this stub; Unity's FindActionMap also accepts a map's id.
        /// </summary>
        public InputActionMap FindActionMap(string nameOrId, bool throwIfNotFound = false)
        {
            foreach (var map in mapList)
            {
                if (string.Equals(map.name, nameOrId, StringComparison.OrdinalIgnoreCase))
                    return map;
            }
            if (throwIfNotFound)
                throw new ArgumentException($"Cannot find action map '{nameOrId}' in '{this}'", nameof(nameOrId));
            return null;
        }

        public void Enable()
        {
            foreach (var map in mapList)
                map.Enable();
        }

        public void Disable()
        {
            foreach (var map in mapList)
                map.Disable();
        }
    }
}
