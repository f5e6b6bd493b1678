/*
 * Describes a move from one career sub-level to another, with both list indices and the main level
 * current when it happened, and pairs that change with a user id in a message.
 */
using Sydenor.Backend.Career.Levels;

namespace Sydenor.Backend.Career.Session
{
    public class CareerLevelChange
    {
        /// <summary>
        /// Values are stored exactly as given; nothing checks that the levels are non-null or that
        /// newIx follows oldIdx.
        /// </summary>
        public CareerLevelChange(
            CareerLevelData oldLevel,
            int oldIdx,
            CareerLevelData newLevel,
            int newIx,
            CareerMainLevelData currentMainLevel)
        {
            OldLevel = oldLevel;
            OldLevelIndex = oldIdx;
            NewLevel = newLevel;
            NewLevelIndex = newIx;
            CurrentMainLevel = currentMainLevel;
        }

        public CareerLevelData OldLevel { get; }
        public int OldLevelIndex { get; }
        public CareerLevelData NewLevel { get; }
        public int NewLevelIndex { get; }
        public CareerMainLevelData CurrentMainLevel { get; }
    }

    public class CareerLevelChangedMessage
    {
        public CareerLevelChangedMessage(string firebaseUid, CareerLevelChange levelChange)
        {
            FirebaseUid = firebaseUid;
            LevelChangeInfo = levelChange;
        }

        public string FirebaseUid { get; }

        public CareerLevelChange LevelChangeInfo { get; }
    }
}
