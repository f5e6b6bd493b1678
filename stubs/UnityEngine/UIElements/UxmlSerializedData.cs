// Stand-in for UnityEngine.UIElements.UxmlSerializedData (the engine's UI Toolkit): the attributes a UXML file gives an element
// type: it creates the element and copies the attributes that were set onto it (no UXML is read here).
using System;

namespace UnityEngine.UIElements
{
    [Serializable]
    public abstract class UxmlSerializedData
    {
        public abstract object CreateInstance();

        public abstract void Deserialize(object obj);

        // Whether the attribute was set in the UXML (so its value is copied).
        protected static bool ShouldWriteAttributeValue(UxmlAttributeFlags attributeFlags) => (attributeFlags & UxmlAttributeFlags.OverriddenInUxml) != 0;

        [Flags]
        public enum UxmlAttributeFlags : byte
        {
            Ignore = 0,
            OverriddenInUxml = 1,
            DefaultValue = 2
        }

        public static void Register()
        {
        }
    }
}
