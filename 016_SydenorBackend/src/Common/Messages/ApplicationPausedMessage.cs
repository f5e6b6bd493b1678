/*
 * Carries whether the application was paused or resumed.
 */
namespace Sydenor.Backend.Common.Messages
{
    public class ApplicationPausedMessage
    {
        public bool IsPaused { get; }

        public ApplicationPausedMessage(bool isPaused)
        {
            IsPaused = isPaused;
        }
    }
}
