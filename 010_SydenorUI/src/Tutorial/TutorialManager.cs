/*
 * Decides when the next new-user tutorial step may start and hands it to the command dispatcher.
 * The constructor builds the step queue once per manager. Each call to
 * TryStartNextStepNewUserDashboardTutorial either leaves the front step queued, when the current
 * screen is not the one it needs, or removes the step and dispatches a ShowNewUserTutorialCommand
 * after a delay. The command's callback records the dashboard tutorial as completed and raises
 * TutorialFinished.
 */
using System;
using System.Threading.Tasks;
using NLog;
using Sydenor.Backend.Onboarding;
using Sydenor.Backend.Sys.AppCommand;
using Sydenor.Backend.User;
using Sydenor.Backend.User.Settings;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.Tutorial.NewUserTutorial;
using Sydenor.UI.Tutorial.NewUserTutorial.Command;
using PeldaRia.Logging;
using PeldaRia.Utils.Threading;

namespace Sydenor.UI.Tutorial{
    public class TutorialManager
    {
        private static readonly ILogger Log = SydenorLogger.GetLogger();

        public event Action TutorialFinished;

        private readonly IAppCommandDispatcher commandDispatcher;
        private readonly IUserSettingsManager userSettingsManager;
        private readonly IOnboardingManager onboardingManger;

        private readonly System.Collections.Generic.Queue<NewUserTutorialModel> availableNewUserTutorials;

        public TutorialManager(IAppCommandDispatcher commandDispatcher, IUserSettingsManager userSettingsManager, IOnboardingManager onboardingManger)
        {
            this.commandDispatcher = commandDispatcher ?? throw new ArgumentNullException(nameof(commandDispatcher));
            this.userSettingsManager = userSettingsManager ?? throw new ArgumentNullException(nameof(userSettingsManager));
            this.onboardingManger = onboardingManger ?? throw new ArgumentNullException(nameof(onboardingManger));

            availableNewUserTutorials = NewUserTutorialQueueFactory.CreateAvailableTutorialsQueue();
        }

        /// <summary>
        /// Reads the remote settings flag on every access; nothing in this class sets it.
        /// </summary>
        public bool HasUnfinishedNewUserTutorial =>
            !userSettingsManager.GetRemoteSettings().IsFlagTrue("new-user-dashboard-tutorial-completed");

        /// <summary>
        /// Returns true whenever steps remain, whether or not one was started, and false only once
        /// the queue is empty.
        /// </summary>
        public bool TryStartNextStepNewUserDashboardTutorial()
        {
            if (availableNewUserTutorials.Count == 0)
            {
                return false;
            }

            var currentScreenType = TutorialScreenUtils.GetCurrentScreenType();

            var requiredScreenType = availableNewUserTutorials.Peek().RequiredScreenType;
            // A mismatched step stays at the front, so a later call made on the required screen
            // can still start it.
            if (requiredScreenType != currentScreenType)
            {
                Log.Info("Tutorial for {TutorialScreenType} is available in the queue but the screen does not match!", requiredScreenType);
                return true;
            }
            
            var tutorial = availableNewUserTutorials.Dequeue(); 
            var command = new ShowNewUserTutorialCommand(tutorial.TutorialType, tutorial.NavigateToScreenType, () =>
            {
                onboardingManger.SaveDashboardTutorialCompleted();
                TutorialFinished?.Invoke();
            });
           
            // Fire-and-forget: this method returns before the command is dispatched 300 ms later.
            DelayedSendCommand(command).AsyncCall();
            
            return true;
        }

        private async Task DelayedSendCommand(IAppCommand command)
        {
            await Task.Delay(TimeSpan.FromMilliseconds(300));
            commandDispatcher.Dispatch(command);
        }
    }
}
