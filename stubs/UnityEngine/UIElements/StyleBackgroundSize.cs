// Stand-in for UnityEngine.UIElements.StyleBackgroundSize (the engine's UI Toolkit): a background size style value or a keyword.
using System;
using System.Collections.Generic;

namespace UnityEngine.UIElements
{
    public struct StyleBackgroundSize : IStyleValue<BackgroundSize>, IEquatable<StyleBackgroundSize>
    {
        private BackgroundSize m_Value;
        private StyleKeyword m_Keyword;

        public StyleBackgroundSize(BackgroundSize v) : this(v, StyleKeyword.Undefined)
        {
        }

        internal StyleBackgroundSize(BackgroundSize v, StyleKeyword keyword)
        {
            m_Value = v;
            m_Keyword = keyword;
        }

        public BackgroundSize value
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

        public static implicit operator StyleBackgroundSize(StyleKeyword keyword) => new StyleBackgroundSize(default, keyword);

        public static implicit operator StyleBackgroundSize(BackgroundSize v) => new StyleBackgroundSize(v);

        public static bool operator ==(StyleBackgroundSize lhs, StyleBackgroundSize rhs) => lhs.Equals(rhs);

        public static bool operator !=(StyleBackgroundSize lhs, StyleBackgroundSize rhs) => !lhs.Equals(rhs);

        public bool Equals(StyleBackgroundSize other) => other.m_Keyword == m_Keyword && EqualityComparer<BackgroundSize>.Default.Equals(other.m_Value, m_Value);

        public override bool Equals(object obj) => obj is StyleBackgroundSize other && Equals(other);

        public override int GetHashCode() => HashCode.Combine(m_Value, m_Keyword);

        public override string ToString() => m_Keyword == StyleKeyword.Undefined ? m_Value.ToString() : m_Keyword.ToString();
    }
}
