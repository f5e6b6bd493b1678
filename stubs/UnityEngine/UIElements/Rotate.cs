// Stand-in for UnityEngine.UIElements.Rotate (the engine's UI Toolkit): a rotation of an element.
using System;

namespace UnityEngine.UIElements
{
    public struct Rotate : IEquatable<Rotate>
    {
        private Angle m_Angle;
        private Vector3 m_Axis;

        public Rotate(Angle angle, Vector3 axis)
        {
            m_Angle = angle;
            m_Axis = axis;
        }

        public Rotate(Angle angle) : this(angle, new Vector3(0f, 0f, 1f))
        {
        }

        /// <summary>
        /// None here is a zero angle about the z axis and compares equal to new Rotate(new
        /// Angle(0f)); the engine's None carries a flag that keeps it apart from a zero rotation.
        /// </summary>
        public static Rotate None() => new Rotate(new Angle(0f));

        public Angle angle
        {
            get => m_Angle;
            set => m_Angle = value;
        }

        public Vector3 axis
        {
            get => m_Axis;
            set => m_Axis = value;
        }

        public static bool operator ==(Rotate lhs, Rotate rhs) => lhs.Equals(rhs);

        public static bool operator !=(Rotate lhs, Rotate rhs) => !lhs.Equals(rhs);

        public bool Equals(Rotate other) => m_Angle == other.m_Angle && m_Axis == other.m_Axis;

        public override bool Equals(object obj) => obj is Rotate other && Equals(other);

        public override int GetHashCode() => HashCode.Combine(m_Angle, m_Axis);
    }
}
