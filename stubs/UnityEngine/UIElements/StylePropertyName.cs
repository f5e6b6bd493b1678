// Stand-in for UnityEngine.UIElements.StylePropertyName (the engine's UI Toolkit): the name of a style property, as written in USS ("opacity", "top", "background-color"); "backgroundColor" names the same.
using System;
using System.Text;

namespace UnityEngine.UIElements
{
    public struct StylePropertyName : IEquatable<StylePropertyName>
    {
        private readonly string m_Name;

        public StylePropertyName(string name)
        {
            m_Name = Normalize(name);
        }

        public static bool IsNullOrEmpty(StylePropertyName propertyName) => string.IsNullOrEmpty(propertyName.m_Name);

        // "backgroundColor" and "background-color" name the same property.
        private static string Normalize(string name)
        {
            if (string.IsNullOrEmpty(name))
                return name;
            var builder = new StringBuilder(name.Length + 4);
            foreach (char c in name)
            {
                if (char.IsUpper(c))
                {
                    builder.Append('-');
                    builder.Append(char.ToLowerInvariant(c));
                }
                else
                {
                    builder.Append(c);
                }
            }
            return builder.ToString();
        }

        public static implicit operator StylePropertyName(string name) => new StylePropertyName(name);

        public static bool operator ==(StylePropertyName lhs, StylePropertyName rhs) => lhs.m_Name == rhs.m_Name;

        public static bool operator !=(StylePropertyName lhs, StylePropertyName rhs) => lhs.m_Name != rhs.m_Name;

        public bool Equals(StylePropertyName other) => m_Name == other.m_Name;

        public override bool Equals(object obj) => obj is StylePropertyName other && Equals(other);

        public override int GetHashCode() => m_Name?.GetHashCode() ?? 0;

        public override string ToString() => m_Name;
    }
}
