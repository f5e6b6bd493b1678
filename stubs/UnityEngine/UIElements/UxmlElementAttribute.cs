// Stand-in for UnityEngine.UIElements.UxmlElementAttribute (the engine's UI Toolkit): marks an element type usable in UXML.
using System;

namespace UnityEngine.UIElements
{
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public class UxmlElementAttribute : Attribute
    {
        public UxmlElementAttribute() : this(null)
        {
        }

        public UxmlElementAttribute(string uxmlName)
        {
            name = uxmlName;
        }

        public readonly string name;
    }
}
