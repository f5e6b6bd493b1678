// Stand-in for Unity.VisualScripting.ComponentHolderProtocol (the engine's visual scripting
// package): component helpers on a GameObject or on any component of it.
using UnityEngine;

namespace Unity.VisualScripting
{
    public static class ComponentHolderProtocol
    {
        // Adds the component to the GameObject, or to the GameObject of the component.
        public static T AddComponent<T>(this Object uo) where T : Component
        {
            if (uo is GameObject go)
                return go.AddComponent<T>();
            if (uo is Component component)
                return component.gameObject.AddComponent<T>();
            throw new System.NotSupportedException($"{uo} is neither a GameObject nor a component");
        }
    }
}
