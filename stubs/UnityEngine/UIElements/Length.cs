// Stand-in for UnityEngine.UIElements.Length (the engine's UI Toolkit): a length in pixels or percent of the parent.
using System;

namespace UnityEngine.UIElements
{
    public struct Length : IEquatable<Length>
    {
        private float m_Value;
        private LengthUnit m_Unit;
        private bool m_Auto;
        private bool m_None;

        public Length(float value) : this(value, LengthUnit.Pixel)
        {
        }

        public Length(float value, LengthUnit unit)
        {
            m_Value = value;
            m_Unit = unit;
            m_Auto = false;
            m_None = false;
        }

        public float value
        {
            get => m_Value;
            set => m_Value = value;
        }

        public LengthUnit unit
        {
            get => m_Unit;
            set => m_Unit = value;
        }

        public static Length Percent(float value) => new Length(value, LengthUnit.Percent);

        public static Length Pixels(float value) => new Length(value, LengthUnit.Pixel);

        public static Length Auto() => new Length { m_Auto = true };

        public static Length None() => new Length { m_None = true };

        public bool IsAuto() => m_Auto;

        public bool IsNone() => m_None;

        public static implicit operator Length(float value) => new Length(value, LengthUnit.Pixel);

        public static bool operator ==(Length lhs, Length rhs) => lhs.Equals(rhs);

        public static bool operator !=(Length lhs, Length rhs) => !lhs.Equals(rhs);

        public bool Equals(Length other) => m_Value == other.m_Value && m_Unit == other.m_Unit && m_Auto == other.m_Auto && m_None == other.m_None;

        public override bool Equals(object obj) => obj is Length other && Equals(other);

        public override int GetHashCode() => HashCode.Combine(m_Value, m_Unit, m_Auto, m_None);

        public override string ToString() => m_Auto ? "auto" : m_None ? "none" : m_Unit == LengthUnit.Percent ? m_Value + "%" : m_Value + "px";
    }
}
