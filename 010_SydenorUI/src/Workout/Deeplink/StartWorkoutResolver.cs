/*
 * Turns a start-workout deep link into a training start. The message's workout and route ids are
 * packed into preparation settings, and a start-training command carrying them goes to the
 * dispatcher supplied at construction.
 */
using System;
using Sydenor.Backend.Sys.AppCommand;
using Sydenor.Backend.Training.Command;
using Sydenor.Backend.Utils.Training;
using Sydenor.Backend.Workout.Deeplink;
using Sydenor.UI.Sys.UserDeepLink;

namespace Sydenor.UI.Workout.Deeplink
{

public class StartWorkoutResolver : DeepLinkMessageResolverBase<StartWorkoutDeepLinkMessage>
{
    private readonly IAppCommandDispatcher commandDispatcher;

    public StartWorkoutResolver(IAppCommandDispatcher commandDispatcher)
    {
        // Rejecting null here means a missing dispatcher fails at construction instead of when a
        // link is resolved.
        this.commandDispatcher = commandDispatcher ?? throw new ArgumentNullException(nameof(commandDispatcher));
    }

    protected override void Resolve(StartWorkoutDeepLinkMessage message)
    {
        var preparedTrainingData = new TrainingPrepareSettingsData()
        {
            WorkoutId = message.WorkoutId,
            RouteId = message.RouteId,
        };
        commandDispatcher.Dispatch(new StartTrainingCommand(preparedTrainingData));
    }
}

}
