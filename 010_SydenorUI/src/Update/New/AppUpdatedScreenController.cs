/*
 * Links the what's-new screen to local user settings. When it starts, it clears the
 * ShowAppUpdatedScreen setting, and Set passes feature lists through to the screen component on
 * the same object. The screen is looked up in Awake, so Set needs Awake to have run first.
 */
using System.Collections.Generic;
using Sydenor.Backend.Translation;
using Sydenor.Backend.Updater;
using Sydenor.Backend.User;
using Sydenor.UI.Common;
using Sydenor.UI.Common.Navigation;
using Sydenor.UI.Common.Screens;
using Sydenor.UI.Common.Styles;

namespace Sydenor.UI.Update.New
{
    public class AppUpdatedScreenController : AppScreenController
    {
        private IUserSettingsManager userSettingsManager;
        private AppUpdatedScreenBase screen;

        protected override void Awake()
        {
            base.Awake();

            userSettingsManager = Caliburn.Micro.IoC.Get<IUserSettingsManager>();

            screen = GetComponent<AppUpdatedScreenBase>();
        }

        protected override void Start()
        {
            base.Start();

            SetAppUpdatedScreenDisplayed();
        }

        public void Set(List<WhatsNewEntry> features)
        {
            screen.Set(features);
        }

        private void SetAppUpdatedScreenDisplayed() => userSettingsManager.SaveLocalSettings(s => s.ShowAppUpdatedScreen = false);
    }
}
