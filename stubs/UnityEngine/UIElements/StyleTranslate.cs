// Stand-in for UnityEngine.UIElements.StyleTranslate (the engine's UI Toolkit): a translation style value or a keyword.
using System;
using System.Collections.Generic;

namespace UnityEngine.UIElements
{
    public struct StyleTranslate : IStyleValue<Translate>, IEquatable<StyleTranslate>
    {
        private Translate m_Value;
        private StyleKeyword m_Keyword;

        public StyleTranslate(Translate v) : this(v, StyleKeyword.Undefined)
        {
        }

                public StyleTranslate(Vector2 v) : this(new Translate(v.x, v.y), StyleKeyword.Undefined)
        {
        }

        internal StyleTranslate(Translate v, StyleKeyword keyword)
        {
            m_Value = v;
            m_Keyword = keyword;
        }

        public Translate value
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

        public static implicit operator StyleTranslate(StyleKeyword keyword) => new StyleTranslate(default, keyword);

        public static implicit operator StyleTranslate(Translate v) => new StyleTranslate(v);

        public static implicit operator StyleTranslate(Vector2 v) => new StyleTranslate(v);

        public static implicit operator StyleTranslate(Vector3 v) => new StyleTranslate(new Translate(v.x, v.y, v.z));

        public static bool operator ==(StyleTranslate lhs, StyleTranslate rhs) => lhs.Equals(rhs);

        public static bool operator !=(StyleTranslate lhs, StyleTranslate rhs) => !lhs.Equals(rhs);

        public bool Equals(StyleTranslate other) => other.m_Keyword == m_Keyword && EqualityComparer<Translate>.Default.Equals(other.m_Value, m_Value);

        public override bool Equals(object obj) => obj is StyleTranslate other && Equals(other);

        public override int GetHashCode() => HashCode.Combine(m_Value, m_Keyword);

        public override string ToString() => m_Keyword == StyleKeyword.Undefined ? m_Value.ToString() : m_Keyword.ToString();
    }
}
