// Stand-in for UnityEngine.UIElements.ToggleButtonGroupState (the engine's UI Toolkit): which of a toggle button group's options
// are on, as bits of a mask over a number of options.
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

        public void ResetAllOptions() => m_Data = 0;

        // Writes the indices of the options that are on into the span and returns that part of it.
        public Span<int> GetActiveOptions(Span<int> activeOptionsIndices)
        {
            int count = 0;
            for (int i = 0; i < length; i++)
            {
                if (this[i])
                    activeOptionsIndices[count++] = i;
            }
            return activeOptionsIndices.Slice(0, count);
        }

        public static bool operator ==(ToggleButtonGroupState lhs, ToggleButtonGroupState rhs) => lhs.Equals(rhs);

        public static bool operator !=(ToggleButtonGroupState lhs, ToggleButtonGroupState rhs) => !lhs.Equals(rhs);

        public bool Equals(ToggleButtonGroupState other) => m_Data == other.m_Data && length == other.length;

        public override bool Equals(object obj) => obj is ToggleButtonGroupState other && Equals(other);

        public override int GetHashCode() => HashCode.Combine(m_Data, length);
    }
}
