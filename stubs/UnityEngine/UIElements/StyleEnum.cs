// Stand-in for UnityEngine.UIElements.StyleEnum<T> (the engine's UI Toolkit): an enum style value or a keyword.
using System;
using System.Collections.Generic;

namespace UnityEngine.UIElements
{
    public struct StyleEnum<T> : IStyleValue<T>, IEquatable<StyleEnum<T>> where T : struct, IConvertible
    {
        private T m_Value;
        private StyleKeyword m_Keyword;

        public StyleEnum(T v) : this(v, StyleKeyword.Undefined)
        {
        }

        internal StyleEnum(T v, StyleKeyword keyword)
        {
            m_Value = v;
            m_Keyword = keyword;
        }

        public T value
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

        public static implicit operator StyleEnum<T>(StyleKeyword keyword) => new StyleEnum<T>(default, keyword);

        public static implicit operator StyleEnum<T>(T v) => new StyleEnum<T>(v);

        public static bool operator ==(StyleEnum<T> lhs, StyleEnum<T> rhs) => lhs.Equals(rhs);

        public static bool operator !=(StyleEnum<T> lhs, StyleEnum<T> rhs) => !lhs.Equals(rhs);

        public bool Equals(StyleEnum<T> other) => other.m_Keyword == m_Keyword && EqualityComparer<T>.Default.Equals(other.m_Value, m_Value);

        public override bool Equals(object obj) => obj is StyleEnum<T> other && Equals(other);

        public override int GetHashCode() => HashCode.Combine(m_Value, m_Keyword);
    }
}
