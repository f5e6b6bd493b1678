/*
 * A multiplayer training session with its main rider, state flags, trainer type and ride mode.
 */
using MPCommon.Messages;

namespace Sydenor.Backend.Multiplayer
{
    /// <summary>
    /// The out keyword makes it covariant, so a training of a derived rider type can be used as
    /// IMultiplayerTraining&lt;IMultiplayerRider&gt;.
    /// </summary>
    public interface IMultiplayerTraining<out TMainRider> where TMainRider : IMultiplayerRider
    {
        TMainRider MainRider { get; }
        
        public bool IsPrepared { get; }

        public bool IsPaused { get; }
        public bool IsFinished { get; }
        public int? CurrentCareerLevelIndex { get; }
        public double RealityLevel { get; }
        
        TrainerType GetTrainerType();
        
        MpRideMode GetRideMode();
    }
}
