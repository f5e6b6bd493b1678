/*
 * Drives the profile screen: Awake resolves managers from the IoC container along with the sibling
 * ProfileScreenBase, and Start sets the user name and begins loading. Career info and levels are
 * read from CareerManager at once, and a null value counts as still loading until
 * CareerInfoRefreshedMessage or CareerLevelsRefreshedMessage arrives, while the avatar loads
 * asynchronously. Every loading change ends in UpdateLoading, which keeps the screen's loading
 * indicator up while anything is pending and shows an error once loading ends with some part
 * missing. It also performs the navigation requested by the screen's buttons and applies avatar
 * change messages.
 */
namespace Sydenor.UI.UserProfile
{
    using Caliburn.Micro;
    using NLog;
    using Sydenor.Backend.Achievement.Content;
    using Sydenor.Backend.Avatar;
    using Sydenor.Backend.Avatar.Model;
    using Sydenor.Backend.AR.Avatar;
    using Sydenor.Backend.Career;
    using Sydenor.Backend.Career.CareerInfo;
    using Sydenor.Backend.Career.Levels;
    using Sydenor.Backend.ContentProvider;
    using Sydenor.Backend.Http.UrlProvider;
    using Sydenor.Backend.Http.UrlProvider.RidersPortal;
    using Sydenor.Backend.Route.RouteSegments;
    using Sydenor.Backend.Translation;
    using Sydenor.Backend.User;
    using Sydenor.Backend.User.Model;
    using Sydenor.UI.Common;
    using Sydenor.UI.Common.Screens;
    using Sydenor.UI.Common.ScreenSystem;
    using Sydenor.UI.Common.Styles;
    using Sydenor.UI.UIToolkit.Toasts;
    using Sydenor.UI.UserProfile.Statistics;
    using global::PeldaRia.UI;
    using global::PeldaRia.Utils.Threading;
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    public class ProfileScreenController : AppScreenController, IHandle<CareerInfoRefreshedMessage>, IHandle<CareerLevelsRefreshedMessage>, IHandle<UserAvatarSetupChangedMessage>
    {
        private static readonly ILogger Log = global::PeldaRia.Logging.SydenorLogger.GetLogger();

        private ProfileScreenBase screen;
        private IUserProfileManager userProfileManager;
        private CareerManager careerManager;
        private SydenorUrlProvider urlProvider;
        private IAvatarInfoManager avatarInfoManager;
        private IAssetInstanceManager assetInstanceManager;

        private IUserProfile user;
        private CareerInfoData careerInfo;
        private IReadOnlyList<CareerLevelData> careerLevels;
        private bool avatarLoaded = false;

        /// <summary>
        /// Pending when any of the three parts is still loading; Loaded instead needs every part to
        /// have arrived, so a part can finish loading without being loaded.
        /// </summary>
        private bool Loading => loadingCareerInfo || loadingCareerLevels || loadingAvatar;
        private bool Loaded => careerInfo != null && careerLevels != null && avatarLoaded;
        /// <summary>
        /// False while Load starts each part, so a part that finishes at once cannot hide the
        /// indicator or show an error before the others have started.
        /// </summary>
        private bool loadingStarted;
        private bool loadingCareerLevels;
        private bool loadingCareerInfo;
        private bool loadingAvatar;

        protected override void Awake()
        {
            base.Awake();
            screen = GetComponent<ProfileScreenBase>();
            userProfileManager = IoC.Get<IUserProfileManager>();
            careerManager = IoC.Get<CareerManager>();
            urlProvider = IoC.Get<SydenorUrlProvider>();
            avatarInfoManager = IoC.Get<IAvatarInfoManager>();
            assetInstanceManager = IoC.Get<IAssetInstanceManager>();
            user = userProfileManager.GetUser();
        }

        protected override void Start()
        {
            base.Start();
            screen.SetUserName(user.Username);
            Load();
        }

        public void OnAddressChanged()
        {
            // Analytics and the crash handler name are updated only when this screen is active and
            // on top.
            if (isActiveAndEnabled && screen.IsOnTop)
            {
                SendScreenViewAnalytics();
                SetCrashHandlerScreenName();
            }
        }

        protected override void SendScreenViewAnalytics()
        {
            uiAnalyticsManager.SendScreenView(screen.AnalyticPath);
        }

        private void SetCrashHandlerScreenName()
        {
            if (screen.Address == null)
            {
                return;
            }
            SetCrashHandlerScreenName(screen.Address.ToString());
        }

        public void ShowCareerDetail()
        {
            Screens.NavigateTo(new BasicScreenAddress(ScreenType.CareerDetail));
        }

        public void ShowAchievementsDetail()
        {
            Screens.NavigateTo(new AchievementsScreenAddress());
        }

        public void ShowTrophiesDetail()
        {
            Screens.NavigateTo(new TrophiesScreenAddress());
        }

        /// <summary>
        /// Closes the profile first and yields before navigating, so the customization screen opens
        /// in a later continuation after the close.
        /// </summary>
        public async void ShowAppearanceSettings()
        {
            screen.Close();
            await Task.Yield();
            Screens.NavigateTo(new BasicScreenAddress(ScreenType.Customization));
        }

        public void RetryLoad()
        {
            Load();
        }

        /// <summary>
        /// Opens the authenticated page; if getting the URL throws, it opens the public page
        /// instead, and if the controller was destroyed while waiting, nothing is opened.
        /// </summary>
        public async Task RedirectToMyActivities()
        {
            try
            {
                var authUrl = await urlProvider.GetAuthUrl(RidersPortalAuthUrl.MyActivities);
                if (IsDestroyed)
                {
                    return;
                }
                UIUtils.OpenUrl(authUrl);
            }
            catch
            {
                UIUtils.OpenUrl(urlProvider.GetPublicUrl(RidersPortalAuthUrl.MyActivities.ToPublic()));
            }
        }

        /// <summary>
        /// Loading is marked as not started while the parts start, then UpdateLoading decides
        /// between the indicator, the content and an error.
        /// </summary>
        private void Load()
        {
            loadingStarted = false;
            LoadCareer();
            LoadAvatarAsync();
            LoadTrophies();
            loadingStarted = true;
            UpdateLoading();
        }

        private void LoadCareer()
        {
            // A null result means the data is not yet available; the matching flag stays set until
            // the refresh message arrives.
            careerInfo = careerManager.GetCareerInfo();
            loadingCareerInfo = careerInfo == null;

            careerLevels = careerManager.GetCareerLevels();
            loadingCareerLevels = careerLevels == null;

            UpdateCareer();
        }

        private void UpdateCareer()
        {
            var currentLevel = careerManager.GetCurrentLevel();
            var nextLevel = careerManager.GetNextLevel();

            screen.SetCareer(careerInfo, currentLevel, nextLevel);

            UpdateLoading();
        }

        /// <summary>
        /// Trophies are not part of the Loading or Loaded state, so they do not hold the indicator
        /// or cause an error.
        /// </summary>
        private void LoadTrophies()
        {
            screen.Trophies.LoadTrophies().AsyncCall();
        }

        private async void LoadAvatarAsync()
        {
            // Skips the call when an avatar load is already running.
            if (loadingAvatar)
            {
                return;
            }
            try
            {
                loadingAvatar = true;
                UpdateLoading();

                UserAvatarSetup avatarSetup = await avatarInfoManager.GetCurrentUserAvatarSetupAsync();

                bool result = await assetInstanceManager.LoadPrefabsAsync(avatarSetup, allowFallback: true);

                avatarLoaded = result;

                if (!avatarLoaded)
                {
                    // A partial asset load is treated as a failure, so the catch leaves
                    // avatarLoaded false and UpdateLoading later reports an error.
                    throw new Exception("Unable to load all parts");
                }

                if (IsDestroyed)
                {
                    return;
                }

                await screen.SetAvatar(avatarSetup);
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Avatar loading failed: {Message}", ex.Message);
                avatarLoaded = false;
            }
            // If the controller was destroyed, it returns without clearing loadingAvatar or
            // touching the screen.
            if (IsDestroyed)
            {
                return;
            }
            loadingAvatar = false;
            UpdateLoading();
        }

        private void UpdateLoading()
        {
            if (!loadingStarted || Loading)
            {
                // Cancelling the loading indicator closes the profile screen.
                screen.ShowLoadingIndicator(Sydenor.Backend.Translation.I18n.Other.Get("profileLoading", true), screen.Close);
            }
            else
            {
                screen.HideLoadingIndicator();
                if (!Loaded)
                {
                    screen.SetError();
                }
            }
        }

        void IHandle<CareerInfoRefreshedMessage>.Handle(CareerInfoRefreshedMessage message)
        {
            if (IsDestroyed)
            {
                return;
            }
            loadingCareerInfo = false;
            // A null payload still ends loading but keeps the earlier info; if that is also null,
            // SetCareer shows the error view.
            if (message.careerInfo != null)
            {
                careerInfo = message.careerInfo;
            }

            UpdateCareer();
        }

        void IHandle<CareerLevelsRefreshedMessage>.Handle(CareerLevelsRefreshedMessage message)
        {
            if (IsDestroyed)
            {
                return;
            }
            loadingCareerLevels = false;
            if (message.Levels != null)
            {
                careerLevels = message.Levels;
            }

            UpdateCareer();
        }

        void IHandle<UserAvatarSetupChangedMessage>.Handle(UserAvatarSetupChangedMessage message)
        {
            if (IsDestroyed)
            {
                return;
            }
            // The screen shows the new setup when saving succeeded and the initial setup when
            // saving was skipped or failed; a failure also shows an error toast.
            switch (message.SavingStatus)
            {
                case UserAvatarSetupChangedMessage.Status.Done:
                    screen.SetAvatar(message.NewAvatarSetup);
                    break;

                case UserAvatarSetupChangedMessage.Status.Skipped:
                    screen.SetAvatar(message.InitialAvatarSetup);
                    break;

                case UserAvatarSetupChangedMessage.Status.Failed:
                    screen.SetAvatar(message.InitialAvatarSetup);
                    var errorToast = new Toast(I18n.Workout.Get("anErrorHasOccured"), ToastStyle.Error);
                    errorToast.Show();
                    break;
            }
        }
    }
}
