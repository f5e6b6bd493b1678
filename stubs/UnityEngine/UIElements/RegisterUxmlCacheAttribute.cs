// Stand-in for UnityEngine.UIElements.RegisterUxmlCacheAttribute (the engine's UI Toolkit): marks the method that registers a
// UXML type's attribute names.
using System;

namespace UnityEngine.UIElements
{
    [AttributeUsage(AttributeTargets.Method)]
    public class RegisterUxmlCacheAttribute : Attribute
    {
    }
}
