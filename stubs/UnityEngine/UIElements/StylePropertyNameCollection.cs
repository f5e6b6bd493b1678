// Stand-in for UnityEngine.UIElements.StylePropertyNameCollection (the engine's UI Toolkit): the style properties a transition event is about.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.UIElements
{
    public struct StylePropertyNameCollection : IEnumerable<StylePropertyName>
    {
        internal List<StylePropertyName> propertiesList;

        internal StylePropertyNameCollection(List<StylePropertyName> list)
        {
            propertiesList = list;
        }

        public bool Contains(StylePropertyName stylePropertyName)
        {
            if (propertiesList == null)
                return false;
            foreach (var name in propertiesList)
            {
                if (name == stylePropertyName)
                    return true;
            }
            return false;
        }

        public IEnumerator<StylePropertyName> GetEnumerator() => (propertiesList ?? new List<StylePropertyName>()).GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
