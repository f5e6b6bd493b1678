using Sydenor.Backend.Training.Command;

namespace Sydenor.UI.Training.Command
{
    /// <summary>
    /// Adds no behaviour of its own and runs as a StartTrainingCommand.
    /// </summary>
    public class StartTutorialCommand : StartTrainingCommand
    {
    }
}
