/*
 * Trainer kind stored in one byte, with zero meaning Unknown.
 */
namespace MPCommon.Messages
{
    public enum TrainerType : byte
    {
        Unknown = 0,

        Smart = 1,

        PowerMeter = 2,

        Classic = 3
    }
}
