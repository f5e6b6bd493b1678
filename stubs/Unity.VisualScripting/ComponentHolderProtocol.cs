// Stand-in for the component helpers of Unity.VisualScripting (the engine's visual scripting
// package) that the code calls: adding a component to the object that holds a component.
using UnityEngine;

namespace Unity.VisualScripting
{
    public static class ComponentHolderProtocol
    {
        // Adds T to the game object itself, or to the game object of a component.
        public static T AddComponent<T>(this Object uo) where T : Component
        {
            switch (uo)
            {
                case GameObject gameObject:
                    return gameObject.AddComponent<T>();
                case Component component:
                    return component.gameObject.AddComponent<T>();
                default:
                    throw new System.NotSupportedException($"{uo?.GetType().Name} holds no components");
            }
        }
    }
}
