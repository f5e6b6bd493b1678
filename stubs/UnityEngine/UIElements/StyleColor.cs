// Stand-in for UnityEngine.UIElements.StyleColor (the engine's UI Toolkit): a colour style value or a keyword.
using System;
using System.Collections.Generic;

namespace UnityEngine.UIElements
{
    public struct StyleColor : IStyleValue<Color>, IEquatable<StyleColor>
    {
        private Color m_Value;
        private StyleKeyword m_Keyword;

        public StyleColor(Color v) : this(v, StyleKeyword.Undefined)
        {
        }

        internal StyleColor(Color v, StyleKeyword keyword)
        {
            m_Value = v;
            m_Keyword = keyword;
        }

        public Color value
        {
            get => m_Keyword == StyleKeyword.Undefined ? m_Value : default;
            set
            {
                m_Value = value;
                m_Keyword = StyleKeyword.Undefined;
            }
        }

        public StyleKeyword keyword
        {
            get => m_Keyword;
            set => m_Keyword = value;
        }

        public static implicit operator StyleColor(StyleKeyword keyword) => new StyleColor(default, keyword);

        public static implicit operator StyleColor(Color v) => new StyleColor(v);

        public static bool operator ==(StyleColor lhs, StyleColor rhs) => lhs.Equals(rhs);

        public static bool operator !=(StyleColor lhs, StyleColor rhs) => !lhs.Equals(rhs);

        public bool Equals(StyleColor other) => other.m_Keyword == m_Keyword && EqualityComparer<Color>.Default.Equals(other.m_Value, m_Value);

        public override bool Equals(object obj) => obj is StyleColor other && Equals(other);

        public override int GetHashCode() => HashCode.Combine(m_Value, m_Keyword);

        public override string ToString() => m_Keyword == StyleKeyword.Undefined ? m_Value.ToString() : m_Keyword.ToString();
    }
}
