using System;
using Caliburn.Micro;
using Sydenor.Backend.Settings;
using Sydenor.Backend.Translation;
using Sydenor.UI.Common.Command;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Dropdown;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Common.Navigation;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Login
{
    /// <summary>
    /// Button showing the current language's long name that opens a dropdown of supported
    /// languages.
    /// </summary>
    public class LanguageSelectionButton : UitkTemplateScript
    {
        private readonly AppSettingsManager appSettingsManager;
        private readonly Button button;

        public LanguageSelectionButton(Button button) : base(button)
        {
            this.button = button;
            appSettingsManager = IoC.Get<AppSettingsManager>();
            button.text = I18n.Instance.LangLong.ToUpper();
            button.Clicked(OpenDropdown, "language");
        }
        
        public void SetSoftEnabled(bool enabled)
        {
            button.SetSoftEnabled(enabled);
        }

        private void OpenDropdown()
        {
            var supportedLanguages = I18n.Instance.SupportedLangLongs;
            // IndexOf returns -1 when the current long name is not in the list, which is passed on
            // as the selected index unchanged.
            var currentIndex = Array.IndexOf(supportedLanguages, I18n.Instance.LangLong);

            var dropdown = new DropdownList(button, supportedLanguages, currentIndex, button.resolvedStyle.width, "language");
            dropdown.OnSelect += ChangeLanguage;
            ParentScreen.ShowDropdown(dropdown, null);
        }

        /// <summary>
        /// The dropdown index is used against SupportedLangs, so it must line up one-to-one with
        /// SupportedLangLongs.
        /// </summary>
        private void ChangeLanguage(int index)
        {
            var language = I18n.Instance.SupportedLangs[index];

            // The language is applied first, then saved as the local fallback, announced, and the
            // app returns to the start-up screen so every screen is rebuilt with the new texts.
            I18n.Instance.SetLang(language);

            appSettingsManager.Save(s => s.LocalFallbackLanguage = language);
            messenger.PublishOnBackgroundThread(new BasicSelectedLanguageChangedMessage(language));
            UIController.Instance.AppCommandDispatcher.Dispatch(new NavigateToStartUpScreenCommand());
        }
    }
}
