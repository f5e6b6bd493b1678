/*
 * Empty signal published after downloaded translations are saved to storage.
 */
namespace Sydenor.Backend.Translation {
    public class TranslationsUpdateFinishedMessage
    {
        public TranslationsUpdateFinishedMessage()
        {
        }
    }
}
