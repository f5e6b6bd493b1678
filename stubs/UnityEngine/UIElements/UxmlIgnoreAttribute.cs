// Stand-in for UnityEngine.UIElements.UxmlIgnoreAttribute (the engine's UI Toolkit): marks a field that is not a UXML attribute.
using System;

namespace UnityEngine.UIElements
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class UxmlIgnoreAttribute : Attribute
    {
    }
}
