using System;

namespace Sydenor.Backend.Device.Ant.FitnessEquipment
{
    /// <summary>
    /// The trainer status flags in the low nibble of byte 7 of the trainer page; kept as received.
    /// </summary>
    [Flags]
    public enum FeTrainerFlagsBits : byte
    {
    }
}
