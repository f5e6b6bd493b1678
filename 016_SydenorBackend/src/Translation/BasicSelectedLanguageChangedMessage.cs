/*
 * Message carrying a newly selected language code. The public constructor sets UserLogged to
 * false; subclasses can pass true.
 */
namespace Sydenor.Backend.Translation {
    public class BasicSelectedLanguageChangedMessage {
        public string SelectedLanguage { get; }

        public bool UserLogged { get; }
    
        public BasicSelectedLanguageChangedMessage(string selectedLanguage) : this(selectedLanguage, false) {
        }
    
        protected BasicSelectedLanguageChangedMessage(string selectedLanguage, bool userLogged) {
            UserLogged = userLogged;
            SelectedLanguage = selectedLanguage;
        }
    }
}
