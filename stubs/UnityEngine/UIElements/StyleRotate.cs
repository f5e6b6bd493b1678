// Stand-in for UnityEngine.UIElements.StyleRotate (the engine's UI Toolkit): a rotation style value or a keyword.
using System;
using System.Collections.Generic;

namespace UnityEngine.UIElements
{
    public struct StyleRotate : IStyleValue<Rotate>, IEquatable<StyleRotate>
    {
        private Rotate m_Value;
        private StyleKeyword m_Keyword;

        public StyleRotate(Rotate v) : this(v, StyleKeyword.Undefined)
        {
        }

        internal StyleRotate(Rotate v, StyleKeyword keyword)
        {
            m_Value = v;
            m_Keyword = keyword;
        }

        public Rotate value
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

        public static implicit operator StyleRotate(StyleKeyword keyword) => new StyleRotate(default, keyword);

        public static implicit operator StyleRotate(Rotate v) => new StyleRotate(v);

        public static bool operator ==(StyleRotate lhs, StyleRotate rhs) => lhs.Equals(rhs);

        public static bool operator !=(StyleRotate lhs, StyleRotate rhs) => !lhs.Equals(rhs);

        public bool Equals(StyleRotate other) => other.m_Keyword == m_Keyword && EqualityComparer<Rotate>.Default.Equals(other.m_Value, m_Value);

        public override bool Equals(object obj) => obj is StyleRotate other && Equals(other);

        public override int GetHashCode() => HashCode.Combine(m_Value, m_Keyword);

        public override string ToString() => m_Keyword == StyleKeyword.Undefined ? m_Value.ToString() : m_Keyword.ToString();
    }
}
