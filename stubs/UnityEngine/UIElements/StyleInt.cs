// Stand-in for UnityEngine.UIElements.StyleInt (the engine's UI Toolkit): an int style value or a keyword.
using System;
using System.Collections.Generic;

namespace UnityEngine.UIElements
{
    public struct StyleInt : IStyleValue<int>, IEquatable<StyleInt>
    {
        private int m_Value;
        private StyleKeyword m_Keyword;

        public StyleInt(int v) : this(v, StyleKeyword.Undefined)
        {
        }

        internal StyleInt(int v, StyleKeyword keyword)
        {
            m_Value = v;
            m_Keyword = keyword;
        }

        public int value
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

        public static implicit operator StyleInt(StyleKeyword keyword) => new StyleInt(default, keyword);

        public static implicit operator StyleInt(int v) => new StyleInt(v);

        public static bool operator ==(StyleInt lhs, StyleInt rhs) => lhs.Equals(rhs);

        public static bool operator !=(StyleInt lhs, StyleInt rhs) => !lhs.Equals(rhs);

        public bool Equals(StyleInt other) => other.m_Keyword == m_Keyword && EqualityComparer<int>.Default.Equals(other.m_Value, m_Value);

        public override bool Equals(object obj) => obj is StyleInt other && Equals(other);

        public override int GetHashCode() => HashCode.Combine(m_Value, m_Keyword);

        public override string ToString() => m_Keyword == StyleKeyword.Undefined ? m_Value.ToString() : m_Keyword.ToString();
    }
}
