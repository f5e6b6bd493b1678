/*
 * An immutable message that carries a TrainingState to the subscribers handling it.
 */
namespace Sydenor.Backend.Training.Message
{
    public class TrainingStateChangedMessage
    {
        public TrainingState State { get; }

        public TrainingStateChangedMessage(TrainingState state)
        {
            State = state;
        }
    }
}
