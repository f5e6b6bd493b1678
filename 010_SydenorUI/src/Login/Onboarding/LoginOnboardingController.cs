/*
 * The controller behind the login onboarding screen supplies a fixed list of onboarding pages and
 * handles language choices from the screen's dropdown. Awake caches the screen, the settings
 * manager, the translation service and its supported language codes, and LanguageChanged indexes
 * into those codes. LoadPageData therefore has to run after Awake; it pushes each page into the
 * screen in list order.
 */
namespace Sydenor.UI.Login.Onboarding
{
    using System.Collections.Generic;
    using Caliburn.Micro;
    using Common.Command;
    using Common.Screens;
    using JetBrains.Annotations;
    using Sydenor.Backend.Settings;
    using Sydenor.Backend.Sys;
    using Sydenor.Backend.Sys.AppCommand;
    using Sydenor.Backend.Translation;
    using Login;
    using global::PeldaRia.UI;
    using UnityEngine;

    public class LoginOnboardingController : AppScreenController
    {
        private LoginOnboardingScreenBase screen;
        private AppSettingsManager appSettingsManager;
        private I18n i18n;
        private string[] supportedLangs;

        /// <summary>
        /// Title and Subtitle hold translation keys, not display text; the screen resolves them
        /// when it builds each page.
        /// </summary>
        private readonly List<PageData> pages = new List<PageData>
        {
            new PageData
            {
                ImagePath = "Images/Backgrounds/LoginOnBoarding/step1",
                Title = "LoginOnboardingTitleStepOne",
                Subtitle = "LoginOnboardingSubTitleStepOne"
            },
            new PageData
            {
                ImagePath = "Images/Backgrounds/LoginOnBoarding/step2",
                Title = "LoginOnboardingTitleStepTwo",
                Subtitle = "LoginOnboardingSubTitleStepTwo"
            },
            new PageData
            {
                ImagePath = "Images/Backgrounds/LoginOnBoarding/step3",
                Title = "LoginOnboardingTitleStepThree",
                Subtitle = "LoginOnboardingSubTitleStepThree"
            },
        };

        protected override void Awake()
        {
            base.Awake();
            screen = GetScreen<LoginOnboardingScreenBase>();
            appSettingsManager = Caliburn.Micro.IoC.Get<AppSettingsManager>();
            i18n = I18n.Instance;
            supportedLangs = i18n.SupportedLangs;
        }

        public void LanguageChanged(int index)
        {
            // The index comes from the dropdown, whose items are SupportedLangLongs, so it picks
            // the right code only while that list and SupportedLangs share the same order.
            var lang = supportedLangs[index];

            i18n.SetLang(lang);
            
            // After the translation language is switched, the choice is stored as the local
            // fallback language, announced on a background thread, and the app navigates back to
            // the start-up screen.
            appSettingsManager.Save(s => s.LocalFallbackLanguage = lang);

            messenger.PublishOnBackgroundThread(new BasicSelectedLanguageChangedMessage(lang));

            UIController.Instance.AppCommandDispatcher.Dispatch(new NavigateToStartUpScreenCommand());
        }

        public void LoadPageData()
        {
            foreach (var pageData in pages)
            {
                screen.AddPageData(pageData);
            }
        }

        [UsedImplicitly]
        public struct PageData
        {
            public string ImagePath;
            public string Title;
            public string Subtitle;
        }
    }
}
