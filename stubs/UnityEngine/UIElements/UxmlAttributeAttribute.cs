// Stand-in for UnityEngine.UIElements.UxmlAttributeAttribute (the engine's UI Toolkit): marks a property or field set from a UXML
// attribute.
using System;

namespace UnityEngine.UIElements
{
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class UxmlAttributeAttribute : Attribute
    {
        public UxmlAttributeAttribute() : this(null)
        {
        }

        public UxmlAttributeAttribute(string name)
        {
            this.name = name;
        }

        public string name { get; set; }
    }
}
