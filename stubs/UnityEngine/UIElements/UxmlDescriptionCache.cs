// Stand-in for UnityEngine.UIElements.UxmlDescriptionCache (the engine's UI Toolkit): the UXML attribute names registered per
// serialized-data type.
using System;
using System.Collections.Generic;

namespace UnityEngine.UIElements
{
    public static class UxmlDescriptionCache
    {
        private static readonly Dictionary<Type, UxmlAttributeNames[]> registered = new Dictionary<Type, UxmlAttributeNames[]>();

        public static void RegisterType(Type type, UxmlAttributeNames[] attributeNames)
        {
            lock (registered)
                registered[type] = attributeNames;
        }
    }
}
