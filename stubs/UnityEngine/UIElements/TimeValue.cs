// Stand-in for UnityEngine.UIElements.TimeValue (the engine's UI Toolkit): a time in seconds or milliseconds.
using System;

namespace UnityEngine.UIElements
{
    public struct TimeValue : IEquatable<TimeValue>
    {
        private float m_Value;
        private TimeUnit m_Unit;

        public TimeValue(float value) : this(value, TimeUnit.Second)
        {
        }

        public TimeValue(float value, TimeUnit unit)
        {
            m_Value = value;
            m_Unit = unit;
        }

        public float value
        {
            get => m_Value;
            set => m_Value = value;
        }

        public TimeUnit unit
        {
            get => m_Unit;
            set => m_Unit = value;
        }

        internal float ToMilliseconds() => m_Unit == TimeUnit.Second ? m_Value * 1000f : m_Value;

        public static implicit operator TimeValue(float value) => new TimeValue(value, TimeUnit.Second);

        public static bool operator ==(TimeValue lhs, TimeValue rhs) => lhs.Equals(rhs);

        public static bool operator !=(TimeValue lhs, TimeValue rhs) => !lhs.Equals(rhs);

        public bool Equals(TimeValue other) => m_Value == other.m_Value && m_Unit == other.m_Unit;

        public override bool Equals(object obj) => obj is TimeValue other && Equals(other);

        public override int GetHashCode() => HashCode.Combine(m_Value, m_Unit);
    }
}
