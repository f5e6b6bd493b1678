/*
 * Carries out the rating screen's submit and skip choices against the activity manager for one
 * activity id, then closes the screen. When "don't show again" was checked, it first turns the
 * survey off in the remote user settings. After closing, it runs the optional callback given
 * through Set.
 */
using Caliburn.Micro;
using System;
using Sydenor.Backend.Activity;
using Sydenor.Backend.User;
using Sydenor.Backend.User.Settings;

namespace Sydenor.UI.UIToolkit.ActivitySummary.RatePerceivedEffort
{
    public class RatePerceivedEffortScreenController :
        UitkScreenController
    {
        private RatePerceivedEffortScreen screen;
        private IUserSettingsManager userSettingsManager;
        private RatePerceivedEffortActivityManager activityManager;
        private Guid localId;
        private Action onCloseAction;
        
        protected override void Awake()
        {
            base.Awake();

            screen = baseScreen as RatePerceivedEffortScreen;
            userSettingsManager = IoC.Get<IUserSettingsManager>();
        }

        /// <summary>
        /// Must be called before Submit or Skip, which use the stored manager and id.
        /// </summary>
        public void Set(RatePerceivedEffortActivityManager activityManager, Guid localId, Action onClose = null)
        {
            this.activityManager = activityManager;
            this.localId = localId;
            onCloseAction = onClose;
        }

        public void Submit(int perceivedEffort, bool doNotShowAgain)
        {
            // An out-of-range effort is only logged, and the screen still closes as it does after
            // a valid submit.
            try
            {
                activityManager.SubmitPerceivedEffort(localId, perceivedEffort);
            }
            catch (ArgumentOutOfRangeException e)
            {
                Log.Error(e, $"Given perceived effort not in range - {perceivedEffort}");
            }

            Close(doNotShowAgain);
        }

        public void Skip(bool doNotShowAgain)
        {
            activityManager.SkipPerceivedEffort(localId);
            Close(doNotShowAgain);
        }

        private void Close(bool doNotShowAgain)
        {
            if (doNotShowAgain)
            {
                userSettingsManager.SaveRemoteSettings((UserSettingsDataRemote s) => { s.ShowPerceivedEffortSurvey = false; });
            }

            // The screen closes before the callback runs.
            screen.Close();
            onCloseAction?.Invoke();
        }
    }
}
