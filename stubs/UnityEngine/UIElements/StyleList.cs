// Stand-in for UnityEngine.UIElements.StyleList<T> (the engine's UI Toolkit): a list style value (such as transition durations) or a keyword.
using System;
using System.Collections.Generic;

namespace UnityEngine.UIElements
{
    public struct StyleList<T> : IStyleValue<List<T>>, IEquatable<StyleList<T>>
    {
        private List<T> m_Value;
        private StyleKeyword m_Keyword;

        public StyleList(List<T> v) : this(v, StyleKeyword.Undefined)
        {
        }

        internal StyleList(List<T> v, StyleKeyword keyword)
        {
            m_Value = v;
            m_Keyword = keyword;
        }

        public List<T> value
        {
            get => m_Keyword == StyleKeyword.Undefined ? m_Value : null;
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

        public static implicit operator StyleList<T>(StyleKeyword keyword) => new StyleList<T>(null, keyword);

        public static implicit operator StyleList<T>(List<T> v) => new StyleList<T>(v);

        public static bool operator ==(StyleList<T> lhs, StyleList<T> rhs) => lhs.Equals(rhs);

        public static bool operator !=(StyleList<T> lhs, StyleList<T> rhs) => !lhs.Equals(rhs);

        public bool Equals(StyleList<T> other)
        {
            if (other.m_Keyword != m_Keyword)
                return false;
            if (ReferenceEquals(other.m_Value, m_Value))
                return true;
            if (other.m_Value == null || m_Value == null || other.m_Value.Count != m_Value.Count)
                return false;
            var comparer = EqualityComparer<T>.Default;
            for (int i = 0; i < m_Value.Count; i++)
            {
                if (!comparer.Equals(m_Value[i], other.m_Value[i]))
                    return false;
            }
            return true;
        }

        public override bool Equals(object obj) => obj is StyleList<T> other && Equals(other);

        public override int GetHashCode() => HashCode.Combine(m_Value, m_Keyword);
    }
}
