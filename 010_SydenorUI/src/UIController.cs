/*
 * Acts as the app's root Unity component. Awake resolves services from the IoC container,
 * subscribes to the event aggregator and publishes itself as Instance. Start then builds the
 * ScreenStack, registers command processors, creates the child controllers and routes to the first
 * screen. NavigateToStartupScreen is the central router: it picks the login screen, the
 * mandatory-data waiting screen or the dashboard from the logged user and the user container's
 * state, and Logout, several message handlers and the nested command processor all lead back to
 * it. Focus and pause events are forwarded to analytics, the messenger and the user UI controller,
 * while low-memory callbacks and screen pops unload unused assets.
 */
namespace Sydenor.UI
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Threading;
    using Backend;
    using Backend.Auth;
    using Backend.Auth.Messages;
    using Backend.AnalyticsNew;
    using Backend.AnalyticsNew.Basic;
    using Backend.Common.Messages;
    using Backend.ContentProvider;
    using Backend.Dashboard;
    using Backend.Event.ServerTimeSynchronization;
    using Backend.FeatureFlags;
    using Backend.Http.DeepLink;
    using Backend.Logging;
    using Backend.PlatformSpecific;
    using Backend.Refreshing;
    using Backend.Route.Video;
    using Backend.Settings;
    using Backend.Sys.AppCommand;
    using Backend.Translation;
    using Backend.Updater;
    using Backend.User;
    using Backend.User.Model;
    using Backend.User.Settings;
    using Backend.Utils;
    using Backend.Utils.IO;
    using Caliburn.Micro;
    using Common.Command;
    using Common.Consts;
    using Common.Content.SwimLane;
    using Common.Dialog.Command;
    using Common.Dialog.Marketing.Command;
    using Common.Models;
    using Common.ScreenSystem;
    using Common.WaitingIndicator.Command;
    using JetBrains.Annotations;
    using MandatoryLoadingScreen;
    using global::PeldaRia.Analytics;
    using global::PeldaRia.Common;
    using global::PeldaRia.Configurations;
    using global::PeldaRia.Logging;
    using global::PeldaRia.UI;
    using global::PeldaRia.UI.Controller;
    using global::PeldaRia.Utils;
    using global::PeldaRia.Utils.Threading;
    using Sys.AppCommand;
    using Sys.Debug.AdminDebugView;
    using Sys.Sounds;
    using UIToolkit.Toasts;
    using UIToolkit.Training;
    using UnityEngine;
    using Update;
    using Object = UnityEngine.Object;

    /// <summary>
    /// The Awake subscription registers this instance for every IHandle message listed here, and
    /// OnDestroy removes it, so each handler only runs while the component is alive.
    /// </summary>
    public class UIController : MonoBehaviourWithLog,
        IHandle<ApiForceLogoutMessage>,
        IHandle<Menu.Settings.UIScaleChangedMessage>,
        IHandle<UpdateAvailableMessage>,
        IHandle<UpdateRequiredMessage>,
        IHandle<ServerTimeSynchronizedMessage>,
        IHandle<TopScreenChanged>,
        IHandle<Backend.Translation.SelectedLanguageChangedMessage>,
        IHandle<UserManagerDataClearedMessage>
    {
        private IEventAggregator messenger;
        public ToastController ToastController { get; private set; }

        /// <summary>
        /// Assigned near the end of Awake, so it stays null until this component's Awake has run.
        /// </summary>
        public static UIController Instance { get; private set; }
        public IAppCommandDispatcher AppCommandDispatcher { get; private set; }
        public ScreenStack ScreenStack { get; private set; }
        public IBuildConfig BuildConfig { get; private set; }
        public Sys.GraphicQuality.GraphicsQualityController GraphicsQualityController { get; private set; }

        private ILoginManager loginManager;
        private AppSettingsManager appSettingsManager;
        private RouteVideoManager routeVideoManager;
        private ILoggingManager loggingManager;
        private RefreshManager refreshManager;
        private IUserContainer userContainer;
        private ILowMemoryEventDataCollector lowMemoryEventDataCollector;
        private DeepLinkProcessor deepLinkProcessor;
        private ISydenorAnalyticDataRegistration analyticDataRegistration;
        private Sys.StateMachine.IAppStateMachine stateMachine;
        private IFeatureFlagManager featureFlagManager;
        private AppVersionManager updater;
        /// <summary>
        /// Holds the ids returned by PauseAllVideoDownloads when tvOS pauses the app; null means
        /// there is nothing to resume.
        /// </summary>
        private List<int> pausedVideoDownloads = null;
        private Sys.User.UserUIController userUIController;
        private PlatformMethods platformMethods;
        /// <summary>
        /// Keeps the current update toast so HideUpdaterToastNotification and
        /// OpenUpdateScreenOrStore can hide it; OpenUpdateScreenOrStore resets it to null.
        /// </summary>
        private UIToolkit.Toasts.Toast updateNotification;
        /// <summary>
        /// Created lazily by NavigateToStartupScreen on the dashboard path and disposed and cleared
        /// by Logout, so it is reused across repeated dashboard navigations of one login.
        /// </summary>
        public StatusBarContext StatusBarDataContext { get; private set; }

        /// <summary>
        /// Static and private, so only this class changes it; ShowMandatoryDataWaiting sets it to
        /// false, which means the configured forced waiting screen appears at most once per
        /// process.
        /// </summary>
        private static bool forceShowMandatoryLoading = AppConfig.Development.ForceShowMandatoryLoading;

        /// <summary>
        /// Unity calls Awake before Start, so every dependency that Start and the message handlers
        /// use is resolved here first.
        /// </summary>
        private void Awake()
        {
            this.loginManager = IoC.Get<ILoginManager>();
            this.appSettingsManager = IoC.Get<AppSettingsManager>();
            this.routeVideoManager = IoC.Get<RouteVideoManager>();
            this.messenger = IoC.Get<IEventAggregator>();
            this.updater = IoC.Get<AppVersionManager>();
            this.loggingManager = IoC.Get<ILoggingManager>();
            this.refreshManager = IoC.Get<RefreshManager>();
            this.userContainer = IoC.Get<IUserContainer>();
            this.BuildConfig = IoC.Get<IBuildConfig>();
            this.deepLinkProcessor = IoC.Get<DeepLinkProcessor>();
            this.platformMethods = IoC.Get<PlatformMethods>();

            // Created directly rather than resolved from IoC; only the Application.lowMemory
            // callback set up in InitLowMemoryWarnings uses it.
            this.lowMemoryEventDataCollector = new BasicLowMemoryEventDataCollector();
            this.analyticDataRegistration = IoC.Get<ISydenorAnalyticDataRegistration>();

            this.stateMachine = IoC.Get<Sys.StateMachine.IAppStateMachine>();

            this.featureFlagManager = IoC.Get<IFeatureFlagManager>();

            this.gameObject.AddComponent<InputController>();
            this.AppCommandDispatcher = IoC.Get<IAppCommandDispatcher>();

            // Fire-and-forget: AsyncCall starts the send without Awake waiting for it to finish.
            IoC.Get<IAnalyticEventManager>().CreateAppStartEvent().SendAsync().AsyncCall();

            // From this point the IHandle methods below can be invoked by the aggregator.
            messenger.SubscribeBeginOnUIThread(this);

            this.deepLinkProcessor.ExternalDeepLinkReceived += this.DeepLinkProcessorOnExternalDeepLinkReceived;

            // The null-coalescing keeps the existing editor platform type when the config supplies
            // none.
            UIScreen.EditorPlatformType = AppConfig.TargetPlatform.EditorPlatformType ?? UIScreen.EditorPlatformType;

            InitLowMemoryWarnings();

            UIController.Instance = this;

            this.GraphicsQualityController = gameObject.AddComponent<Sys.GraphicQuality.GraphicsQualityController>();
        }

        private void Start()
        {
            this.refreshManager.Start();

            this.LogSomeInfo();

            Screen.sleepTimeout = SleepTimeout.NeverSleep;

            // Both providers resolve the settings manager on every call rather than once, and the
            // null-conditional yields null instead of throwing if the resolved manager is null.
            Scaler.LocalUserSettings += () =>
            {
                var userSettingsManager = IoC.Get<IUserSettingsManager>();
                return userSettingsManager?.GetLocalSettings();
            };
            Scaler.RemoteUserSettings += () =>
            {
                var userSettingsManager = IoC.Get<IUserSettingsManager>();
                return userSettingsManager?.GetRemoteSettings();
            };
            // Runs only after both providers are attached, so the reload can read local and remote
            // settings.
            Scaler.ReloadScaling();

            // ScreenStack exists only from here on, which is why everything that pushes screens
            // comes after this line.
            this.ScreenStack = new ScreenStack(this.transform);

            // Processors are registered before NavigateToStartupScreen, so commands issued by the
            // first screens already find a handler.
            this.RegisterGlobalCommandProcessors();

            this.userUIController = new Sys.User.UserUIController(
                this.ScreenStack,
                this.AppCommandDispatcher,
                this.userContainer,
                this.BuildConfig,
                this.updater,
                this.messenger);

            this.ToastController = this.AddController<ToastController>("ToastController");

            // The debug bar is set up only in debug builds with the development flag on;
            // SetAsLastSibling moves it to the end of its parent's children so it renders above
            // the earlier siblings.
            if (this.BuildConfig.IsDebug && AppConfig.Development.ShowDebugBar)
            {
                var debugBar = GameObject.Find("DebugBar");
                debugBar.transform.SetAsLastSibling();

                var debugBarCtrl = debugBar.GetComponent<Sys.Debug.DebugBar.DebugBar>();
                debugBarCtrl.Init();
            }

            this.AddController<TileRecyclingFactory>("Tile Recycling Factory");

            var sounds = new GameObject("Sounds");
            sounds.transform.parent = this.transform;
            var soundsController = sounds.AddComponent<SoundsController>();
            // The sound setting is read from app settings once at startup.
            soundsController.SoundsEnabled = this.appSettingsManager.Load().SoundsEnabled;

            Fonts.InitFallbackFonts();

            // Routing runs last so the user UI controller, toasts and tile factory already exist
            // when the first screen is pushed.
            this.NavigateToStartupScreen();

            // The update check starts without being awaited and cannot be cancelled.
            this.updater.CheckForUpdateAsync(CancellationToken.None).AsyncCall();
        }

        private void OnDestroy()
        {
            // Unsubscribing stops the aggregator from calling handlers on a destroyed component.
            this.messenger.Unsubscribe(this);
            this.userUIController.Dispose();
            RenderedRiderModelView.DestroySharedInstanceImmediate();
        }

        protected virtual void OnApplicationFocus(bool focused)
        {
            // Focus reports !focused while pause reports pause directly, so both losing focus and
            // pausing pass true to UserSessionActivityChanged.
            this.analyticDataRegistration.UserSessionActivityChanged(!focused);
            this.messenger.PublishOnCurrentThread(new ApplicationFocusChangedMessage(focused));
        }

        private void OnApplicationPause(bool pause)
        {
            this.analyticDataRegistration.UserSessionActivityChanged(pause);
            this.messenger.PublishOnCurrentThread(new ApplicationPausedMessage(pause));

            this.userUIController.OnApplicationPause(pause);
            this.OnApplicationPauseTvOs(pause);
        }

        /// <summary>
        /// Decides the first screen in a fixed order. No user leads to the login screen, and so
        /// does an unconfigured container. Data that is not ready, or the forced flag, leads to the
        /// waiting screen; anything else leads to the dashboard. Example: a logged user with
        /// MandatoryDataReady false gets the waiting screen, whose callback calls this method
        /// again. With the flag now false and the data ready, the second pass reaches the
        /// dashboard.
        /// </summary>
        internal void NavigateToStartupScreen()
        {
            var user = this.GetLoggedUser();

            if (user is null)
            {
                // Previous-crash handling happens only on the path where no user is logged.
                this.loggingManager.HandlePreviousAppCrash();
                this.ShowLogin();
                return;
            }

            if (!this.userContainer.IsConfigured)
            {
                this.log.Warn("UserContainer is not configured properly. Returning to login screen..");
                this.ShowLogin();
                return;
            }

            // The user is set before the data check, so it is already present while the waiting
            // screen runs.
            this.userUIController.TrySetUser(user);

            if (!this.userContainer.MandatoryDataReady || forceShowMandatoryLoading)
            {
                this.ShowMandatoryDataWaiting();
                return;
            }

            if (this.StatusBarDataContext is null)
            {
                this.StatusBarDataContext = new StatusBarContext();
            }

            this.GraphicsQualityController.OnUserLoggedIn();

            if (Platform.IsTvOs)
            {
                // The feature flag defaults to false when it is absent, which leaves 60 fps off on
                // Apple TV.
                bool isFpsApplied = this.featureFlagManager.GetBool(FeatureFlag.TargetFrameRate, false);
                this.GraphicsQualityController.Set60FpsForAppleTV(isFpsApplied);
            }

            // Creates the VirtualGearController object once. Later calls reuse the existing one.
            if (this.GetComponentInChildren<Sys.VirtualGear.VirtualGearController>(true) == null)
            {
                var virtualGearController = new GameObject();
                virtualGearController.transform.parent = this.transform;
                virtualGearController.name = nameof(Sys.VirtualGear.VirtualGearController);
                virtualGearController.AddComponent<Sys.VirtualGear.VirtualGearController>();
            }

            this.ShowDashboard();

            // The startup dashboard views are shown after the dashboard screen has been pushed,
            // and the admin view after that.
            this.userUIController.ShowStartupDashboardViews();
            this.ShowAdminDebugView(user);
        }

        private void RegisterGlobalCommandProcessors()
        {
            // This processor holds a reference to this controller and turns logout and navigation
            // commands into calls on it.
            this.AppCommandDispatcher.Register(new UIControllerCommandProcessor(this));
            this.AppCommandDispatcher.Register(new ToggleDialogCommandProcessor());
            this.AppCommandDispatcher.Register(new ToggleMarketingDialogCommandProcessor(this.AppCommandDispatcher));
            this.AppCommandDispatcher.Register(new ToggleWaitingIndicatorCommandProcessor());
        }

        /// <summary>
        /// Training is closed first, while the user is still logged in. The status bar context is
        /// then disposed and cleared before the login manager logs out and the user is unset. Only
        /// then does NavigateToStartupScreen re-route from the post-logout state, and the admin
        /// debug view is removed last.
        /// </summary>
        internal void Logout()
        {
            this.CloseTrainingOnLogout();

            this.StatusBarDataContext?.Dispose();
            this.StatusBarDataContext = null;

            this.loginManager.Logout();
            this.userUIController.UnsetUser();

            this.NavigateToStartupScreen();

            this.HideAdminDebugView();
        }

        public void HideUpdaterToastNotification()
        {
            this.updateNotification?.Hide();
        }

        private IUserProfile GetLoggedUser()
        {
            var manager = IoC.Get<IUserProfileManager>();
            return manager.GetUser();
        }

        private void ShowMandatoryDataWaiting()
        {
            // Cleared before the screen is built, so the re-entry triggered by the callback is no
            // longer forced onto this screen.
            forceShowMandatoryLoading = false;

            var mdScreen = UIScreen.CreateScreen<MandatoryDataWaitingScreen, MandatoryDataWaitingScreenWithNavigation, MandatoryDataWaitingScreen, MandatoryDataWaitingScreenWithNavigation>();
            mdScreen.ScreenController.MandatoryDataRetrieved =
                (success) => { this.NavigateToStartupScreen(); };

            this.ScreenStack.Push(mdScreen);
        }

        private void ShowDashboard()
        {
            this.ShowStartUpScreen(new DashboardScreenAddress(DashboardScreenTab.Dashboard));
        }

        /// <summary>
        /// Adds the admin debug view only once per login: it exits on a null user, on an existing
        /// view (inactive ones included, because of the true argument), or when dev settings are
        /// not allowed.
        /// </summary>
        private void ShowAdminDebugView(IUserProfile user)
        {
            if (user is null)
            {
                return;
            }

            if (this.GetComponentInChildren<AdminDebugViewController>(true) != null)
            {
                return;
            }

            if (this.featureFlagManager.CanShowDevSettings())
            {
                var adminDebugViewComponent = this.AddController<AdminDebugViewController>("AdminDebugView");
                adminDebugViewComponent.gameObject.layer = 5;
                var canvas = adminDebugViewComponent.gameObject.AddComponent<Canvas>();
                canvas.renderMode = RenderMode.ScreenSpaceOverlay;
                // The overlay canvas draws by ScreenOrder.AdminDebugView independently of the
                // screen stack, and the GraphicRaycaster lets it receive pointer input.
                canvas.sortingOrder = ScreenOrder.AdminDebugView;
                adminDebugViewComponent.gameObject.AddComponent<UnityEngine.UI.GraphicRaycaster>();
            }
        }

        private void HideAdminDebugView()
        {
            var adminDebugView = this.GetComponentInChildren<AdminDebugViewController>(true);

            if (adminDebugView != null)
            {
                Destroy(adminDebugView.gameObject);
            }
        }

        /// <summary>
        /// The toast is hidden and dropped before anything else, even when there is no UpdateInfo
        /// and the method returns early. CDN installations update inside the app and show
        /// UpdateScreen; all other installations open UpdateInfo.Url.
        /// </summary>
        public void OpenUpdateScreenOrStore()
        {
            updateNotification?.Hide();
            updateNotification = null;

            if (this.updater.UpdateInfo is null)
            {
                return;
            }

            if (this.updater.UpdateInfo.CdnInstallation)
            {
                this.updater.UpdateApp();
                ScreenStack.Push(UIRect.Create<UpdateScreen>());
            }
            else
            {
                Common.UIUtils.OpenUrl(this.updater.UpdateInfo.Url);
            }
        }

        private void ShowLogin()
        {
            this.ShowStartUpScreen(new BasicScreenAddress(ScreenType.Login));
        }

        /// <summary>
        /// Clearing the stack makes the pushed address the only screen. Asset unloading is deferred
        /// one frame by the coroutine so it runs after this frame's stack changes, and full screen
        /// is forced on every startup screen.
        /// </summary>
        private void ShowStartUpScreen(IScreenAddress address)
        {
            this.ScreenStack.Clear();
            this.ScreenStack.Push(address);
            this.StartCoroutine(this.UnloadUnusedAssetsInNextFrame());
            this.GraphicsQualityController.ForceFullScreen(true);
        }

        /// <summary>
        /// Two separate low-memory sources are hooked: LowMemoryWarning.lowMemory unloads unused
        /// assets, and Unity's Application.lowMemory sends the collected analytics data. Neither
        /// handler is removed.
        /// </summary>
        private void InitLowMemoryWarnings()
        {
            var doUnloadUnusedAssets = new LowMemoryWarning.LowMemoryCallback(() => { Resources.UnloadUnusedAssets(); });
            LowMemoryWarning.lowMemory += doUnloadUnusedAssets;

            var sendAnalyticsData = new Application.LowMemoryCallback(() =>
            {
                this.lowMemoryEventDataCollector.WithCollectedData().Send();
            });
            Application.lowMemory += sendAnalyticsData;
        }

        private void CloseTrainingOnLogout()
        {
            // Any exception from finding or closing the training screen is logged as a warning and
            // does not stop the rest of Logout.
            try
            {
                // The true argument includes inactive objects in the search.
                var training = FindObjectOfType<Training.BaseTrainingScreenController>(true);

                if (training != null)
                {
                    this.log.Info("Training cleanup because of user's logout.");
                    training.FinishTraining();
                    training.Close();
                }
            }
            catch (Exception exception)
            {
                this.log.Warn("Training cleanup because of user's logout failed: " + exception.Message);
            }
        }

        private void LogSomeInfo()
        {
            // Disk and hardware details are logged only outside the editor, and any exception
            // below is swallowed so it cannot interrupt Start.
            if (this.BuildConfig.IsEditor)
            {
                return;
            }

            try
            {
                var formattedSpace = Units.FormatMemory(FilesystemUtils.GetFreeSpace(AppConfig.Storage.DataDir));
                this.log.Info("Available disk space data dir ({DataDir}): {FreeSpace}", AppConfig.Storage.DataDir, formattedSpace);

                formattedSpace = Units.FormatMemory(FilesystemUtils.GetFreeSpace(AppConfig.Storage.LargeDataDir));
                this.log.Info("Available disk space large data dir ({LargeDataDir}): {FreeSpace}", AppConfig.Storage.LargeDataDir, formattedSpace);

                this.log.Info("GraphicsDeviceType: {GraphicsDeviceType}", SystemInfo.graphicsDeviceType);
                this.log.Info("VRAM: {GraphicsMemorySize}, CPUs: {CpuCount}, shaderLevel: {ShaderLevel}",
                                SystemInfo.graphicsMemorySize,
                                SystemInfo.processorCount,
                                SystemInfo.graphicsShaderLevel);
                this.log.Info("Device model: {DeviceModel}", SystemInfo.deviceModel);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Creates a named child under this transform whose RectTransform stretches to fill the
        /// parent: anchors span 0 to 1 and a zero sizeDelta adds no extra size. The requested
        /// component is then added and returned.
        /// </summary>
        private T AddController<T>(string name) where T : Component
        {
            var gameObject = new GameObject(name);
            gameObject.transform.parent = this.transform;
            gameObject.transform.localScale = Vector3.one;

            var rectTransform = gameObject.AddComponent<RectTransform>();
            rectTransform.anchoredPosition = new Vector2(0f, 0f);
            rectTransform.anchorMin = new Vector2(0f, 0f);
            rectTransform.anchorMax = new Vector2(1f, 1f);
            rectTransform.sizeDelta = new Vector2(0f, 0f);

            return gameObject.AddComponent<T>();
        }

        void IHandle<ApiForceLogoutMessage>.Handle(ApiForceLogoutMessage message)
        {
            // A forced logout is ignored while the state machine reports InTraining.
            if (this.stateMachine.GetCurrentState() == Sys.StateMachine.AppState.InTraining)
            {
                return;
            }

            var i18n = I18n.Other;
            // An invalid client removes remember-me for the message's uid and logs out whoever is
            // logged in. Otherwise the logout only happens when the uid matches the currently
            // logged user.
            if (message.InvalidClient)
            {
                this.loginManager.RemoveRememberMe(message.FirebaseUid);

                this.Logout();

                var invalidClientVersionToast = new Toast(i18n.Get("loginInvalidAppVersion"), Common.Styles.ToastStyle.Error);
                invalidClientVersionToast.Show();
            }
            else
            {
                if (this.loginManager.LoggedUserFirebaseUid != message.FirebaseUid)
                {
                    return;
                }

                this.Logout();

                var logoutToast = new Toast(i18n.Get("apiForceLogout"), Common.Styles.ToastStyle.Error);
                logoutToast.Show();
            }
        }

        void IHandle<Menu.Settings.UIScaleChangedMessage>.Handle(Menu.Settings.UIScaleChangedMessage message)
        {
            this.ScreenStack.ScalingSettingsChanged();
        }

        void IHandle<UpdateAvailableMessage>.Handle(UpdateAvailableMessage message)
        {
            // No update toast is shown while training is the top screen.
            if (this.ScreenStack.TopScreen is not TrainingScreen)
            {
                this.updateNotification = new UIToolkit.Toasts.Toast(I18n.General.Get("updateAvailableMessage") + " (" + message.UpdateInfo.LatestVersion + ")", Common.Styles.ToastStyle.Update);
                // Desktop and mobile get an update button wired to OpenUpdateScreenOrStore; other
                // platforms get no button and a 15-second display.
                if (Platform.IsDesktop || Platform.IsMobile)
                {
                    this.updateNotification.AddButton(new UIToolkit.Common.Dialogs.SimpleUitkDialog.ButtonDefinition(UIToolkit.Common.Dialogs.SimpleUitkDialog.ButtonStyle.Highlight, I18n.General.Get("updateButton"), this.OpenUpdateScreenOrStore));
                    this.updateNotification.Show(TimeSpan.Zero, true);
                }
                else
                {
                    this.updateNotification.Show(TimeSpan.FromSeconds(15), true);
                }
            }
        }

        void IHandle<UpdateRequiredMessage>.Handle(UpdateRequiredMessage message)
        {
            // A required update always ends the session via Logout, which re-routes the startup
            // screen.
            this.Logout();
        }

        void IHandle<ServerTimeSynchronizedMessage>.Handle(ServerTimeSynchronizedMessage message)
        {
            // Abs catches clocks that are off in either direction: an offset of +60 or -60 minutes
            // shows the warning, while exactly 55 does not because the comparison is strict.
            if (System.Math.Abs(message.Offset.TotalMinutes) > 55)
            {
                var incorrectTimeToast = new Toast(I18n.Other.Get("netMultiplayerIncorrectTime"), Common.Styles.ToastStyle.Warning);
                incorrectTimeToast.Show();
            }
        }

        void IHandle<TopScreenChanged>.Handle(TopScreenChanged message)
        {
            // Unused assets are unloaded only when a screen was popped, not when one was pushed.
            if (!message.Pushed)
            {
                Resources.UnloadUnusedAssets();
            }
        }

        private IEnumerator UnloadUnusedAssetsInNextFrame()
        {
            yield return null;
            Resources.UnloadUnusedAssets();
        }

        private void Update()
        {
            // Forwards the per-frame tick to the user UI controller created in Start; Unity only
            // calls Update after Start has run.
            this.userUIController.Update();
        }

        private void DeepLinkProcessorOnExternalDeepLinkReceived(Uri deepLink)
        {
            // An external deep link brings the window forward only when nobody is logged in; the
            // null-conditional skips this if no PlatformMethods was resolved.
            if (!this.loginManager.IsLogged)
            {
                this.platformMethods?.BringAppWindowToFront();
            }
        }

        private void OnApplicationPauseTvOs(bool pause)
        {
            if (!Platform.IsTvOs)
            {
                return;
            }

            if (pause)
            {
                // A second pause without a resume in between overwrites the saved list with the
                // new result.
                this.pausedVideoDownloads = this.routeVideoManager.PauseAllVideoDownloads();
            }
            else
            {
                if (this.pausedVideoDownloads is not null)
                {
                    // Each resume is started without being awaited, and the list is then cleared
                    // so a repeated unpause does not resume the downloads again.
                    foreach (var videoId in this.pausedVideoDownloads)
                    {
                        this.routeVideoManager.ResumeVideoDownloadAsync(videoId);
                    }

                    this.pausedVideoDownloads = null;
                }
            }
        }

        void IHandle<Backend.Translation.SelectedLanguageChangedMessage>.Handle(Backend.Translation.SelectedLanguageChangedMessage message)
        {
            // A language change replaces the whole stack with the dashboard tab, whatever screen
            // was open.
            this.ShowDashboard();
        }

        void IHandle<UserManagerDataClearedMessage>.Handle(UserManagerDataClearedMessage managerDataClearedMessage)
        {
            // Cleared user data always ends the session through Logout.
            this.Logout();
        }

        private class UIControllerCommandProcessor :
            AppCommandProcessorBase<UICommand>
        {
            private readonly UIController controller;

            public UIControllerCommandProcessor(UIController controller)
            {
                this.controller = controller;
            }

            public override void Process(UICommand command)
            {
                // Only LogoutCommand and NavigateToStartUpScreenCommand are acted on; any other
                // UICommand falls through the switch and is ignored.
                switch (command)
                {
                    case LogoutCommand:
                        this.controller.Logout();
                        break;
                    case NavigateToStartUpScreenCommand:
                        this.controller.NavigateToStartupScreen();
                        break;
                }
            }
        }
    }
}
