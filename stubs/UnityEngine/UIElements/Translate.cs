// Stand-in for UnityEngine.UIElements.Translate (the engine's UI Toolkit): a translation of an element, in pixels or percent of its size.
using System;

namespace UnityEngine.UIElements
{
    public struct Translate : IEquatable<Translate>
    {
        private Length m_X;
        private Length m_Y;
        private float m_Z;

        public Translate(Length x, Length y, float z)
        {
            m_X = x;
            m_Y = y;
            m_Z = z;
        }

        public Translate(Length x, Length y) : this(x, y, 0f)
        {
        }

        public static Translate None() => new Translate(0, 0, 0);

        public Length x
        {
            get => m_X;
            set => m_X = value;
        }

        public Length y
        {
            get => m_Y;
            set => m_Y = value;
        }

        public float z
        {
            get => m_Z;
            set => m_Z = value;
        }

        public static bool operator ==(Translate lhs, Translate rhs) => lhs.Equals(rhs);

        public static bool operator !=(Translate lhs, Translate rhs) => !lhs.Equals(rhs);

        public bool Equals(Translate other) => m_X == other.m_X && m_Y == other.m_Y && m_Z == other.m_Z;

        public override bool Equals(object obj) => obj is Translate other && Equals(other);

        public override int GetHashCode() => HashCode.Combine(m_X, m_Y, m_Z);
    }
}
