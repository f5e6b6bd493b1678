// Stand-in for UnityEngine.UIElements.VisualElementStyleSheetSet (the engine's UI Toolkit): the style sheets added to an element.
using System;
using System.Collections.Generic;

namespace UnityEngine.UIElements
{
    public struct VisualElementStyleSheetSet
    {
        private readonly VisualElement m_Element;

        internal VisualElementStyleSheetSet(VisualElement element)
        {
            m_Element = element;
        }

        private List<StyleSheet> List => m_Element.styleSheetList ??= new List<StyleSheet>();

        public int count => m_Element.styleSheetList?.Count ?? 0;

        public StyleSheet this[int index] => List[index];

        public void Add(StyleSheet styleSheet)
        {
            if (styleSheet == null)
                throw new ArgumentNullException(nameof(styleSheet));
            if (!List.Contains(styleSheet))
                List.Add(styleSheet);
        }

        public bool Remove(StyleSheet styleSheet)
        {
            if (styleSheet == null)
                throw new ArgumentNullException(nameof(styleSheet));
            return m_Element.styleSheetList != null && m_Element.styleSheetList.Remove(styleSheet);
        }

        public bool Contains(StyleSheet styleSheet) => m_Element.styleSheetList != null && m_Element.styleSheetList.Contains(styleSheet);

        public void Clear() => m_Element.styleSheetList?.Clear();
    }
}
