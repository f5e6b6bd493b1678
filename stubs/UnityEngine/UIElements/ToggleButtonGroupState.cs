// Stand-in for UnityEngine.UIElements.ToggleButtonGroupState (the engine's UI Toolkit): which of a toggle button
// group's buttons are on, one bit per button (up to 64), with the number of buttons.
using System;

namespace UnityEngine.UIElements
{
    public struct ToggleButtonGroupState : IEquatable<ToggleButtonGroupState>
    {
        private ulong m_Data;

        public ToggleButtonGroupState(ulong optionsBitMask, int length)
        {
            if (length < 0 || length > 64)
                throw new ArgumentOutOfRangeException(nameof(length));
            this.length = length;
            m_Data = length == 64 ? optionsBitMask : optionsBitMask & ((1UL << length) - 1);
        }

        public int length { get; }

        public bool this[int index]
        {
            get
            {
                if (index < 0 || index >= length)
                    throw new ArgumentOutOfRangeException(nameof(index));
                return (m_Data & (1UL << index)) != 0;
            }
            set
            {
                if (index < 0 || index >= length)
                    throw new ArgumentOutOfRangeException(nameof(index));
                m_Data = value ? m_Data | (1UL << index) : m_Data & ~(1UL << index);
            }
        }

        // The indexes of the buttons that are on, in order, written into the given span.
        public Span<int> GetActiveOptions(Span<int> activeOptionsIndices)
        {
            int count = 0;
            for (int i = 0; i < length && count < activeOptionsIndices.Length; i++)
            {
                if (this[i])
                    activeOptionsIndices[count++] = i;
            }
            return activeOptionsIndices.Slice(0, count);
        }

        public bool Equals(ToggleButtonGroupState other) => m_Data == other.m_Data && length == other.length;

        public override bool Equals(object obj) => obj is ToggleButtonGroupState other && Equals(other);

        public override int GetHashCode() => HashCode.Combine(m_Data, length);

        public static bool operator ==(ToggleButtonGroupState lhs, ToggleButtonGroupState rhs) => lhs.Equals(rhs);

        public static bool operator !=(ToggleButtonGroupState lhs, ToggleButtonGroupState rhs) => !lhs.Equals(rhs);
    }
}
