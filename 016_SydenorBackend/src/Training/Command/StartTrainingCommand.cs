/*
 * Carries the settings for a training start and an optional end-of-training callback, which is
 * null when omitted; both are fixed at construction.
 */
using System;
using Sydenor.Backend.Sys.AppCommand;
using Sydenor.Backend.Utils.Training;

namespace Sydenor.Backend.Training.Command
{
    public class StartTrainingCommand : IAppCommand
    {
        public TrainingPrepareSettingsData TrainingSettings { get; }
        public Action OnEndTrainingAction { get; }

        public StartTrainingCommand(TrainingPrepareSettingsData trainingSettings, Action onEndTrainingAction = null)
        {
            TrainingSettings = trainingSettings;
            OnEndTrainingAction = onEndTrainingAction;
        }
    }
}
