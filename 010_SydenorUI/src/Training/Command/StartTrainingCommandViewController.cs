/*
 * Drives the screens around starting a training session: device pairing or autoscan, a loading
 * screen with progress, the training screen itself, and error dialogs, toasts and reverse-trial
 * screens. The loadingScreen field is the shared state. ShowLoadingScreen sets it,
 * SetLoadingProgress and InitTrainingScreen update it, and HideLoadingScreen closes and clears it,
 * so progress only shows when ShowLoadingScreen ran first. InitTrainingScreen builds the screen
 * through CreateAndInitScreen and reports the preparation result back to its caller.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Sydenor.Backend.Activity.Model;
using Sydenor.Backend.Device.Autoscan.Model;
using Sydenor.Backend.DeviceSet;
using Sydenor.Backend.Http.UrlProvider;
using Sydenor.Backend.LoadingScreens;
using Sydenor.Backend.Settings;
using Sydenor.Backend.Sys;
using Sydenor.Backend.Sys.AppCommand;
using Sydenor.Backend.Training.Command;
using Sydenor.Backend.Training.Settings;
using Sydenor.Backend.Translation;
using Sydenor.Backend.User.Subscription;
using Sydenor.Backend.Utils.Training;
using Sydenor.UI.Common.Dialog.Command;
using Sydenor.UI.Common.Dialog.Marketing;
using Sydenor.UI.Common.Dialog.Marketing.Command;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.Common.Styles;
using Sydenor.UI.Device;
using Sydenor.UI.Subscription;
using Sydenor.UI.Subscription.Command;
using Sydenor.UI.UIToolkit;
using Sydenor.UI.UIToolkit.Common.Dialogs;
using Sydenor.UI.UIToolkit.Toasts;
using Sydenor.UI.UIToolkit.Training;
using Sydenor.UI.UIToolkit.Training.Loading;
using PeldaRia.UI;
using PeldaRia.Utils.Clocks;
using PeldaRia.Utils.Threading;
using QR = Sydenor.UI.Common.Dialog.QR;

namespace Sydenor.UI.Training.Command
{
    public class StartTrainingCommandViewController
    {
        /// <summary>
        /// Help article for clock problems, opened in a browser or shown as a QR code by
        /// ShowTimeSynchronizationIssuesToastMessage.
        /// </summary>
        private const string TimeSynchronizationArticleUrl = "https://bit.ly/KB-time-sync";

        /// <summary>
        /// Every dependency is required; a null argument throws ArgumentNullException here, so the
        /// methods below use the fields without null checks.
        /// </summary>
        public StartTrainingCommandViewController(
            IAppCommandDispatcher commandDispatcher,
            DeviceSetManager deviceSetManager,
            IUserSubscriptionManager userSubscriptionManager,
            SydenorUrlProvider urlProvider,
            LoadingScreenManager loadingScreenManager)
        {
            this.commandDispatcher = commandDispatcher ?? throw new ArgumentNullException(nameof(commandDispatcher));
            this.deviceSetManager = deviceSetManager ?? throw new ArgumentNullException(nameof(deviceSetManager));
            this.userSubscriptionManager = userSubscriptionManager ?? throw new ArgumentNullException(nameof(userSubscriptionManager));
            this.urlProvider = urlProvider ?? throw new ArgumentNullException(nameof(urlProvider));
            this.loadingScreenManager = loadingScreenManager ?? throw new ArgumentNullException(nameof(loadingScreenManager));
        }

        /// <summary>
        /// Any source device in the current device set sends the user to the paired-devices screen;
        /// with none, the autoscan screen opens instead. startTrainingAction is handed to whichever
        /// screen opens, and settings is read only on the autoscan path.
        /// </summary>
        public void ShowDevicesScreen(TrainingPrepareSettingsData settings, Action startTrainingAction)
        {
            var hasPairedDevices = deviceSetManager.DeviceSet.SourceDevices.Any();
            if (hasPairedDevices)
            {
                Screens.Push(PairedDevicesScreenFactory.CreateScreen(startTrainingAction));
                return;
            }

            var autoscanScreen = UIRect.Create<AutoscanScreen>();
            var autoscanScreenController = autoscanScreen.GetController<AutoscanScreenController>();
            autoscanScreenController.StartTrainingAction = startTrainingAction;
            // Tutorial settings mark the scan as started from the tutorial; every other start
            // counts as PreRide.
            autoscanScreenController.CallerActionType = settings.Tutorial
                ? AutoscanStartFromType.Tutorial
                : AutoscanStartFromType.PreRide;
            Screens.Push(autoscanScreen);
        }

        public void ShowLoadingScreen(TrainingLoadingScreenContentType contentType, Action closeButtonAction)
        {
            // Only one loading screen exists at a time: a second call while one is shown returns
            // without using its content type or close action.
            if (loadingScreen != null)
            {
                return;
            }

            var (imageId, videoId) = loadingScreenManager.GetRandomIdTuple(contentType);

            loadingScreen = UitkScreensManager.Instance.InstantiateScreen<TrainingLoadingScreen>();
            loadingScreen.SetContentType(imageId, videoId);
            loadingScreen.CloseButtonClicked = closeButtonAction;
            Screens.Push(loadingScreen);
        }

        public void HideLoadingScreen(bool animated = false)
        {
            if (loadingScreen == null)
            {
                return;
            }

            // Animated closes fade the screen out first. Either way the field is cleared so the
            // next ShowLoadingScreen can create a new screen.
            if (animated)
            {
                loadingScreen.FadeAndClose();
            }
            else
            {
                loadingScreen.Close();
            }

            loadingScreen = null;
        }

        public void SetLoadingProgress(float value)
        {
            // Progress calls without a loading screen are ignored rather than failing.
            if (loadingScreen == null)
            {
                return;
            }

            loadingScreen.SetProgress(value);
        }

        /// <summary>
        /// Sets progress to 0.99 before building the screen and leaves the last step to the
        /// callback. On Success the callback fills the bar to 1; on any other result it closes the
        /// training screen's controller. In both cases prepareFinished receives the result with the
        /// original settings object. The screen is pushed and returned as soon as
        /// CreateAndInitScreen returns, whatever result the callback reports.
        /// </summary>
        public TrainingScreen InitTrainingScreen(TrainingScreenSettings settings, CancellationToken ct,
            Action<TrainingPreparedResult, TrainingScreenSettings> prepareFinished, TimeSpan startTimestamp, bool bikeToggled)
        {
            SetLoadingProgress(0.99f);
            var trainingScreen = CreateAndInitScreen(settings, ct, (result, trainingScreenController) =>
            {
                if (result == TrainingPreparedResult.Success)
                {
                    SetLoadingProgress(1f);
                }
                else
                {
                    trainingScreenController.Close();
                }

                prepareFinished(result, settings);
            }, startTimestamp);

            Screens.Push(trainingScreen);
            // When bikeToggled is set, a warning toast says the time-trial bike is not allowed for
            // the race; duplicate toasts are not suppressed.
            if (bikeToggled)
            {
                new Toast(I18n.Training.Get("timeTrialBikeNotAllowedForRace", true), ToastStyle.Warning)
                    .Show(hideDuplicates: false);
            }

            return trainingScreen;
        }

        /// <summary>
        /// Picks the screen type in priority order: spectator, then control workout, then any
        /// workout, then a route in focus mode, and otherwise the route screen.
        /// </summary>
        private static TrainingScreen CreateAndInitScreen(TrainingScreenSettings settings, CancellationToken ct,
            Action<TrainingPreparedResult, BaseTrainingScreenController> prepareFinished, TimeSpan startTimestamp)
        {
            TrainingScreen trainingScreen = null;

            try
            {
                if (settings.IsSpectator)
                {
                    trainingScreen = UitkScreensManager.Instance.InstantiateScreen<SpectatorTrainingScreen>();
                }
                else if (settings.IsControlWorkout)
                {
                    trainingScreen = UitkScreensManager.Instance.InstantiateScreen<ControlWorkoutTrainingScreen>();
                }
                else if (settings.Workout != null)
                {
                    trainingScreen = UitkScreensManager.Instance.InstantiateScreen<WorkoutTrainingScreen>();
                }
                else
                {
                    // Only a route with FocusMode set gets the focus screen; other rides use
                    // the route screen.
                    trainingScreen = settings is
                        {
                            ActivityTrainingType: ActivityTrainingType.Route,
                            FocusMode: true
                        }
                        ? UitkScreensManager.Instance.InstantiateScreen<FocusTrainingScreen>()
                        : UitkScreensManager.Instance.InstantiateScreen<RouteTrainingScreen>();
                }

                // The wrapper passes the screen's BaseController, not the screen, to the caller's
                // callback.
                trainingScreen.BaseController.Initialize(settings, ct, (result, screen) =>
                {
                    prepareFinished(result, screen.BaseController);
                });
                
                // Records the caller's start timestamp together with the current clock time once
                // initialization has been started.
                trainingScreen.BaseController.SetDashboardLoadingTimestamps(startTimestamp, Clock.Now);
                
                return trainingScreen;
            }
            catch (Exception)
            {
                // Cleanup on failure closes through the controller, and if that throws, closes the
                // screen directly. When instantiation itself failed, the field is still null and
                // nothing is closed. The bare throw rethrows the original exception with its stack
                // trace, not any cleanup error.
                try
                {
                    if (trainingScreen != null)
                    {
                        trainingScreen.BaseController.Close();
                    }
                }
                catch
                {
                    if (trainingScreen != null)
                    {
                        trainingScreen.Close();
                    }
                }

                throw;
            }
        }

        /// <summary>
        /// The dialog model depends on whether the subscription is paused. The dialog's action
        /// hides this dialog first and then dispatches the command that shows the subscription
        /// screen.
        /// </summary>
        public void ShowLimitedAccessDialog()
        {
            var dialog = MarketingDialogFactory.Create();

            var dialogModel = BasicMarketingDialogViewModel.CreateLimitedAccessDialog(userSubscriptionManager.UserSubscription.IsPaused);
            
            commandDispatcher.Dispatch(new ShowMarketingDialogCommand(dialog, dialogModel, (d) =>
            {
                commandDispatcher.Dispatch(new HideDialogCommand(dialog));
                commandDispatcher.Dispatch(new ShowSubscriptionCommand());
            }));
        }

        public void ShowDeviceNotAllowedError()
        {
            DeviceNotAllowedAlert.Show(urlProvider);
        }
        
        /// <summary>
        /// The highlighted button restarts a ride on the same route by dispatching a new
        /// StartTrainingCommand through the global dispatcher; the cancel button has no action of
        /// its own. settings.Route is read only when the button is pressed.
        /// </summary>
        public void ShowMapErrorDialog(TrainingScreenSettings settings)
        {
            var dialog = new SimpleUitkDialog(
                I18n.Get("MapLoadErrorTitle"),
                I18n.Get("MapLoadErrorDescription"),
                new SimpleUitkDialog.ButtonDefinition(SimpleUitkDialog.ButtonStyle.Highlight, I18n.Get("MapLoadErrorFallbackModeButton"),
                    () =>
                    {
                        var prepareSettingsData = TrainingPrepareSettingsData.CreateRide(settings.Route.Id, false, false, true);
                        
                        UIController.Instance.AppCommandDispatcher.Dispatch(new StartTrainingCommand(prepareSettingsData));
                    }),
                new SimpleUitkDialog.ButtonDefinition(SimpleUitkDialog.ButtonStyle.Default, I18n.Get("MapLoadErrorCancelButton")));

            Screens.ShowUitkDialog(dialog);
        }
        
        /// <summary>
        /// Shows the reverse-trial screen for an activity that is not allowed; its end-training
        /// button only closes the screen, and the handler is attached after the push.
        /// </summary>
        public void ShowReverseTrialNotValidActivityScreen()
        {
            var screen = ReverseTrial.ReverseTrialScreenBase.Create();
            screen.Controller.SetAsActivityNotAllowedScreen();
            Screens.Push(screen);
            
            screen.EndTrainingClicked += () =>
            {
                screen.Close();
            };
        }
        
        /// <summary>
        /// Same flow as the not-allowed screen, set up for the case with no meters left.
        /// </summary>
        public void ShowReverseTrialNoMetersAvailableScreen()
        {
            var screen = ReverseTrial.ReverseTrialScreenBase.Create();
            screen.Controller.SetAsNoMetersLeftScreen();
            Screens.Push(screen);
            
            screen.EndTrainingClicked += () =>
            {
                screen.Close();
            };
        }

        /// <summary>
        /// Tries three ways to show the message, in order. Where an external browser is available,
        /// it shows an error toast whose help button opens the article. Otherwise it shows a QR
        /// dialog for the article: as a UI Toolkit dialog when the top screen is one, or else as a
        /// UIRect-based QRDialog through ShowDialogCommand.
        /// </summary>
        public static void ShowTimeSynchronizationIssuesToastMessage(string message)
        {
            if (AppConfig.TargetPlatform.CanUseExternalBrowser)
            {
                var remoteAction = new RemoteAppAction(TimeSynchronizationArticleUrl);

                var toast = new Toast(message, ToastStyle.Error);
                toast.AddButton(new SimpleUitkDialog.ButtonDefinition(
                    SimpleUitkDialog.ButtonStyle.Highlight,
                    I18n.General.Get("help"),
                    () => { remoteAction.Process().AsyncCall(); }));
                toast.Show(hideDuplicates: false);
                
                return;
            }
            
            var dialogModel = QR.QRDialogViewModelFactory.CreateFromStringUrl(TimeSynchronizationArticleUrl, message);
            if (Screens.IsTopScreenUitk)
            {
                Screens.ShowUitkDialog(QRDialog.Create(dialogModel), true);
                return;
            }

            var dialog = UIRect.Create<QR.QRDialog>();
            // The view model is applied in the dialog's show callback rather than before dispatch.
            UIController.Instance.AppCommandDispatcher.Dispatch(new ShowDialogCommand(dialog, () => { dialog.SetData(dialogModel); }));
        }
        
        private readonly IAppCommandDispatcher commandDispatcher;
        private readonly DeviceSetManager deviceSetManager;
        private readonly IUserSubscriptionManager userSubscriptionManager;
        /// <summary>
        /// Null whenever no loading screen is shown; the only field that changes after
        /// construction.
        /// </summary>
        private TrainingLoadingScreen loadingScreen;
        private readonly SydenorUrlProvider urlProvider;
        private readonly LoadingScreenManager loadingScreenManager;
    }
}
