/*
 * Converts the training engine's state into the smaller set of states sent in app state data.
 */
using Sydenor.Backend.Training;

#nullable enable

namespace Sydenor.Backend.Network.SignalR.AppState.Models
{
    using System.Text.Json;
    using System.Text.Json.Serialization;

    public static class AppStateTrainingStateExtended
    {
        /// <summary>
        /// Finished, Paused, Prepared and Running map to the same-named values; any other value
        /// becomes None.
        /// </summary>
        public static AppStateTrainingState ToAppTrainingState(this TrainingState trainingState)
        {
            return trainingState switch
            {
                TrainingState.Finished => AppStateTrainingState.Finished,
                TrainingState.Paused => AppStateTrainingState.Paused,
                TrainingState.Prepared => AppStateTrainingState.Prepared,
                TrainingState.Running => AppStateTrainingState.Running,
                _ => AppStateTrainingState.None,
            };
        }
    }
}
