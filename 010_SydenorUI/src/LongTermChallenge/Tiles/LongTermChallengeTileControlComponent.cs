/*
 * Shows the long-term challenge explanation screen only while the one-time flag
 * "long-term-challenge-explanation-displayed" is unset in the user's remote settings, and sets
 * that flag after pushing the screen. The settings manager is resolved from IoC in Awake, so
 * TryShowExplanation depends on Awake having run.
 */
using Caliburn.Micro;
using Sydenor.Backend.User;
using Sydenor.Backend.LongTermChallenge.Model;
using Sydenor.UI.UIToolkit;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.UIToolkit.LongTermChallenge;
using PeldaRia.UI.Controller;

namespace Sydenor.UI.LongTermChallenge.Tiles
{
    public class LongTermChallengeTileControlComponent : ViewController
    {
        private IUserSettingsManager userSettingsManager;
        
        protected override void Awake()
        {
            base.Awake();
            
            userSettingsManager = IoC.Get<IUserSettingsManager>();
        }

        public void TryShowExplanation(string title, string description, LongTermChallengeStageRewardAvatarPartData reward)
        {
            // When the key is missing, TryGetValue leaves shown false, so the screen is shown.
            userSettingsManager.GetRemoteSettings().OneTimeFlags.TryGetValue("long-term-challenge-explanation-displayed", out var shown);

            if (shown)
            {
                return;
            }
            
            var screen = UitkScreensManager.Instance.InstantiateScreen<LongTermChallengeExplanationScreen>();
            screen.Set(title, description, reward);
            Screens.Push(screen);
            
            // The flag written here is the value the check above reads on later calls.
            userSettingsManager.SaveRemoteSettings(data =>
            {
                data.OneTimeFlags["long-term-challenge-explanation-displayed"] = true;
            });
        }
    }
}
