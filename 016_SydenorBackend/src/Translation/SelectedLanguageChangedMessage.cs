/*
 * Language-change message that always sets UserLogged to true.
 */
namespace Sydenor.Backend.Translation {
    public class SelectedLanguageChangedMessage : BasicSelectedLanguageChangedMessage {
        public SelectedLanguageChangedMessage(string lang) : base(lang, true)
        {
        }
    }
}
