/*
 * App command that shows the new-user tutorial, and the processor that handles it. The processor
 * does nothing when there is no top screen. Otherwise it builds a tutorial screen from the view
 * model for the tutorial type and pushes it. Completing the tutorial returns to the dashboard home
 * tab and then runs the caller's callback. Finishing it navigates to the screen mapped from
 * NavigateToScreenType.
 */
using System;
using Caliburn.Micro;
using NLog;
using Sydenor.Backend;
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.Sys.AppCommand;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.Sys.AppCommand;
using PeldaRia.Logging;
using PeldaRia.UI;

namespace Sydenor.UI.Tutorial.NewUserTutorial.Command
{
    public class ShowNewUserTutorialCommand : IAppCommand
    {
        public NewUserTutorialType TutorialType { get; }
        public TutorialScreenType NavigateToScreenType { get; }
        public Action TutorialCompleted { get; }

        public ShowNewUserTutorialCommand(NewUserTutorialType tutorialType, TutorialScreenType navigateToScreenType, Action tutorialFinished = null)
        {
            TutorialType = tutorialType;
            NavigateToScreenType = navigateToScreenType;
            TutorialCompleted = tutorialFinished;
        }
    }

    /// <summary>
    /// Handles ShowNewUserTutorialCommand through the app command system.
    /// </summary>
    public class ShowNewUserTutorialCommandProcessor : AppCommandProcessorBase<ShowNewUserTutorialCommand>
    {
        private static readonly ILogger Log = SydenorLogger.GetLogger();

        public override void Process(ShowNewUserTutorialCommand command)
        {
            var topScreen = Screens.TopScreen;
            if (topScreen == null)
            {
                Log.Warn("Unable to process tutorial command: No capable screen found!");
                return;
            }

            ProcessShowCommand(command);
        }

        private void ProcessShowCommand(ShowNewUserTutorialCommand showCommand)
        {
            // Builds one of the two tutorial screen types, then fills it from the view model for
            // the command's tutorial type.
            var tutorialScreen = UIScreen.CreateScreen<NewUserTutorialScreen, NewUserTutorialDesktopScreen>();
            var tutorialVM = ExtendedTutorialViewModelFactory.Create(showCommand.TutorialType);
            tutorialScreen.Set(tutorialVM);
            
            // The TutorialCompleted callback runs only on this path, after closing and navigating
            // home. Finish does not invoke it.
            tutorialScreen.CompleteTutorialClicked += () =>
                                                      {
                                                          tutorialScreen.Close();
                                                          Screens.NavigateTo(new DashboardScreenAddress(DashboardScreenTab.HomeTab));
                                                          showCommand?.TutorialCompleted?.Invoke();
                                                      };

            tutorialScreen.FinishClicked += () =>
                                            {
                                                tutorialScreen.Close();
                                                TryNavigateToNextScreen(showCommand.NavigateToScreenType);
                                            };

            Screens.Push(tutorialScreen);
        }

        private void TryNavigateToNextScreen(TutorialScreenType navigateToScreenType)
        {
            // Types not listed map to null, and then no navigation happens.
            IScreenAddress screenAddress = navigateToScreenType switch
            {
                TutorialScreenType.Home => new DashboardScreenAddress(DashboardScreenTab.HomeTab),
                TutorialScreenType.Routes => new DashboardScreenAddress(DashboardScreenTab.RouteTab),
                TutorialScreenType.Events => new DashboardScreenAddress(DashboardScreenTab.EventTab),
                TutorialScreenType.Workouts => new DashboardScreenAddress(DashboardScreenTab.WorkoutTab),
                TutorialScreenType.NewContent => new DashboardScreenAddress(DashboardScreenTab.NewContentTab),
                TutorialScreenType.Challenges => new DashboardScreenAddress(DashboardScreenTab.ChallengesTab),
                TutorialScreenType.Social => new DashboardScreenAddress(DashboardScreenTab.SocialTab),
                TutorialScreenType.UserProfile => new BasicScreenAddress(ScreenType.CareerScreen),
                TutorialScreenType.UserMenu => new UserMenuScreenAddress(),
                _ => null
            };

            if (screenAddress != null)
            {
                Screens.NavigateTo(screenAddress);
            }
        }
    }
}
