// Stand-in for UnityEngine.UIElements.Scale (the engine's UI Toolkit): a scale of an element.
using System;

namespace UnityEngine.UIElements
{
    public struct Scale : IEquatable<Scale>
    {
        private Vector3 m_Scale;

        public Scale(Vector2 scale)
        {
            m_Scale = new Vector3(scale.x, scale.y, 1f);
        }

        public Scale(Vector3 scale)
        {
            m_Scale = scale;
        }

        /// <summary>
        /// None here equals new Scale(Vector3.one); the engine's None carries a flag that keeps it
        /// apart from a unit scale.
        /// </summary>
        public static Scale None() => new Scale(new Vector3(1f, 1f, 1f));

        public Vector3 value
        {
            get => m_Scale;
            set => m_Scale = value;
        }

        public static bool operator ==(Scale lhs, Scale rhs) => lhs.Equals(rhs);

        public static bool operator !=(Scale lhs, Scale rhs) => !lhs.Equals(rhs);

        public bool Equals(Scale other) => m_Scale == other.m_Scale;

        public override bool Equals(object obj) => obj is Scale other && Equals(other);

        public override int GetHashCode() => m_Scale.GetHashCode();
    }
}
