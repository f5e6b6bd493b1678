// Stand-in for UnityEngine.UIElements.StyleScale (the engine's UI Toolkit): a scale style value or a keyword.
using System;
using System.Collections.Generic;

namespace UnityEngine.UIElements
{
    public struct StyleScale : IStyleValue<Scale>, IEquatable<StyleScale>
    {
        private Scale m_Value;
        private StyleKeyword m_Keyword;

        public StyleScale(Scale v) : this(v, StyleKeyword.Undefined)
        {
        }

                public StyleScale(Vector2 v) : this(new Scale(v), StyleKeyword.Undefined)
        {
        }

        internal StyleScale(Scale v, StyleKeyword keyword)
        {
            m_Value = v;
            m_Keyword = keyword;
        }

        public Scale value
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

        public static implicit operator StyleScale(StyleKeyword keyword) => new StyleScale(default, keyword);

        public static implicit operator StyleScale(Scale v) => new StyleScale(v);

        public static implicit operator StyleScale(Vector2 v) => new StyleScale(v);

        public static bool operator ==(StyleScale lhs, StyleScale rhs) => lhs.Equals(rhs);

        public static bool operator !=(StyleScale lhs, StyleScale rhs) => !lhs.Equals(rhs);

        public bool Equals(StyleScale other) => other.m_Keyword == m_Keyword && EqualityComparer<Scale>.Default.Equals(other.m_Value, m_Value);

        public override bool Equals(object obj) => obj is StyleScale other && Equals(other);

        public override int GetHashCode() => HashCode.Combine(m_Value, m_Keyword);

        public override string ToString() => m_Keyword == StyleKeyword.Undefined ? m_Value.ToString() : m_Keyword.ToString();
    }
}
