/*
 * Collects the figures a dashboard status bar shows (avatar frame and wheels, career progress,
 * coins, unseen notifications, friend counts, subscription, device connections, training score and
 * club chat unread count) from IoC-resolved managers and reports each refresh through DataUpdated
 * with a flag set naming the refreshed sections. The constructor subscribes to the event
 * aggregator, starts a full load and starts a 500 ms device polling loop. Each handled message
 * turns into ReloadData for one section, which cancels any running load and merges its sections
 * into the new request. GetReadyData returns null until the first load has completed, and Dispose
 * cancels both loops and detaches the chat handler.
 */
using Caliburn.Micro;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Sydenor.Backend.Avatar;
using Sydenor.Backend.Avatar.Model;
using Sydenor.Backend.Career;
using Sydenor.Backend.Career.Levels;
using Sydenor.Backend.Career.Model;
using Sydenor.Backend.Coins;
using Sydenor.Backend.Device;
using Sydenor.Backend.DeviceSet;
using Sydenor.Backend.Friend;
using Sydenor.Backend.Friend.Model;
using Sydenor.Backend.Network;
using Sydenor.Backend.Network.SignalR.Hubs.CompApp;
using Sydenor.Backend.Network.SignalR.Hubs.CompApp.Messages;
using Sydenor.Backend.Network.SignalR.Hubs.ServerEvent.Messages.EntityUpdate;
using Sydenor.Backend.Social;
using Sydenor.Backend.Social.Club.Chat;
using Sydenor.Backend.Social.Club.Model;
using Sydenor.Backend.Social.Model;
using Sydenor.Backend.User;
using Sydenor.Backend.User.Model;
using Sydenor.Backend.User.Subscription;
using Sydenor.Backend.User.Subscription.Model;
using UnityEngine;
using Sydenor.Backend.Career.CareerInfo;
using Sydenor.Backend.CompApp;
using Sydenor.Backend.Notification;
using Sydenor.Backend.Notification.Messages;
using Sydenor.Backend.UserStatus.Model;
using Sydenor.Backend.Utils;
using PeldaRia.Logging;
using PeldaRia.Utils.Threading;


namespace Sydenor.Backend.Dashboard
{
    public class StatusBarContext :
        IDisposable,
        IHandle<UserAvatarSetupChangedMessage>,
        IHandle<CareerInfoRefreshedMessage>,
        IHandle<CoinsUpdatedMessage>,
        IHandle<UnseenNotificationsCountUpdatedMessage>,
        IHandle<FriendStatusUpdateUIMessage>,
        IHandle<UserSubscriptionUpdatedMessage>,
        IHandle<CompAppConnectionMessage>,
        IHandle<ActivityCreatedMessage>
    {
        /// <summary>
        /// Each member is a single bit, so sections combine with bitwise OR; for example Career |
        /// Coins is 2 | 4 = 6. All sets every bit, so HasFlag passes for every section.
        /// </summary>
        [Flags]
        public enum DataSection
        {
            None = 0,
            Avatar = 1 << 0,
            Career = 1 << 1,
            Coins = 1 << 2,
            UnseenNotifications = 1 << 3,
            Friends = 1 << 4,
            Subscription = 1 << 5,
            Devices = 1 << 6,
            TrainingScore = 1 << 7,
            Chat = 1 << 8,

            All = ~0,
        }

        private static readonly NLog.ILogger Log = SydenorLogger.GetLogger();

        private IEventAggregator messenger;

        private readonly IAvatarInfoManager avatarInfoManager;
        private readonly IUserAvatarManager userAvatarManager;
        private readonly CareerManager careerManager;
        private readonly ICoinsManager coinsManager;
        private readonly INotificationManager notificationManager;
        private readonly IFriendManager friendManager;
        private readonly IUserSubscriptionManager userSubscriptionManager;
        private readonly DeviceSetManager deviceSetManager;
        private readonly CompAppHub compAppHub;
        private readonly CompAppLoginManager compAppLoginManager;
        private readonly IUserProfileManager userProfileManager;
        private readonly SocialManager socialManager;
        private ClubChatController clubChatController;

        /// <summary>
        /// Set to true once a load completes and never reset here; it gates GetReadyData, the
        /// device polling and whether ReloadData may replace the initial load.
        /// </summary>
        private bool dataReady;
        /// <summary>
        /// Sections requested by the load in progress; ReloadData ORs them into its own request so
        /// that a cancelled load's sections are retried, and LoadData clears them only after
        /// publishing.
        /// </summary>
        private DataSection reloadSections;
        /// <summary>
        /// Token source of the latest load; it stays set after a successful load and is nulled when
        /// a load fails before the first success.
        /// </summary>
        private CancellationTokenSource cts;
        private CancellationTokenSource periodicUpdateCts;

        /// <summary>
        /// Raised by LoadData with the sections it refreshed, by the polling loop with Devices and
        /// by the chat counter callback with Chat.
        /// </summary>
        public event Action<StatusBarContext, DataSection> DataUpdated;

        public string FrameName { get; private set; }
        public string FrameImageUrl { get; private set; }
        public string WheelsName { get; private set; }
        public CareerLevelViewModel CareerLevel { get; private set; }
        /// <summary>
        /// Null when the career manager reports no next level; the progress value below follows the
        /// same rule.
        /// </summary>
        public int? CareerPointToNextLevel { get; private set; }

        public float? CareerProgressToNextLevel { get; private set; }

        public int CoinsBalance { get; private set; }

        public int UnseenNotificationCount { get; private set; }

        public FriendsCountData FriendCount { get; private set; }

        public UserSubscription Subscription { get; private set; }

        public TrainingScoreData TrainingScore { get; private set; }

        /// <summary>
        /// The first four fall back to NotPaired when no source is set; the companion status can
        /// stay null (see UpdateDevices).
        /// </summary>
        public DeviceConnectionStatus? DeviceStatusTrainer { get; private set; }
        public DeviceConnectionStatus? DeviceStatusCadence { get; private set; }
        public DeviceConnectionStatus? DeviceStatusHeartRate { get; private set; }
        public DeviceConnectionStatus? DeviceStatusShifting { get; private set; }

        public DeviceConnectionStatus? DeviceStatusCompanion { get; private set; }
        public long ChatUnreadMessages { get; private set; }
        public ClubData ClubData { get; private set; }

        /// <summary>
        /// Lets callers tell "not loaded yet" apart from real zero or empty values.
        /// </summary>
        public StatusBarContext GetReadyData()
        {
            if (!dataReady)
            {
                return null;
            }

            return this;
        }

        /// <summary>
        /// Services are resolved before the first load starts because every updater reads them;
        /// while that load runs, ReloadData ignores requests because cts is set and dataReady is
        /// false.
        /// </summary>
        public StatusBarContext()
        {
            messenger = IoC.Get<IEventAggregator>();
            avatarInfoManager = IoC.Get<IAvatarInfoManager>();
            userAvatarManager = IoC.Get<IUserAvatarManager>();
            careerManager = IoC.Get<CareerManager>();
            coinsManager = IoC.Get<ICoinsManager>();
            notificationManager = IoC.Get<INotificationManager>();
            friendManager = IoC.Get<IFriendManager>();
            userSubscriptionManager = IoC.Get<IUserSubscriptionManager>();
            deviceSetManager = IoC.Get<DeviceSetManager>();
            compAppHub = IoC.Get<CompAppHub>();
            compAppLoginManager = IoC.Get<CompAppLoginManager>();
            userProfileManager = IoC.Get<IUserProfileManager>();
            
            socialManager = IoC.Get<SocialManager>();
            socialManager.OnUserClubLoaded += _ =>
            {
                ReloadData(DataSection.Chat);
            };
            
            messenger?.SubscribeBeginOnUIThread(this);

            cts = new CancellationTokenSource();
            LoadData(DataSection.All, cts.Token).AsyncCall();

            periodicUpdateCts = new CancellationTokenSource();
            PeriodicUpdate(periodicUpdateCts.Token).AsyncCall();
        }

        /// <summary>
        /// Records the requested sections, moves to a background thread and runs every updater in
        /// turn, each returning at once when its flag is absent. Cancellation returns without
        /// raising the event and leaves reloadSections for the next ReloadData to merge.
        /// </summary>
        private async Task LoadData(DataSection sections, CancellationToken ct)
        {
            reloadSections = sections;
            await Awaitable.BackgroundThreadAsync();
            try
            {
                UpdateCareer(sections);
                UpdateCoins(sections);
                UpdateNotifications(sections);
                UpdateDevices(sections);
                await LoadAvatarSetupAsync(sections, ct);
                await UpdateFriends(sections, ct);
                UpdateSubscription(sections);
                await UpdateTrainingScore(sections, ct);
                await UpdateChat(sections, ct);

                // Stops a load cancelled during the last await from publishing.
                ct.ThrowIfCancellationRequested();
            }
            catch (OperationCanceledException)
            {
                // There is a use case that contains OperationCanceledException inside an AggregateException
                return;
            }
            catch (AggregateException e)
            {
                // Cancellation can surface wrapped in an AggregateException; it is logged only
                // when some inner exception is not a cancellation.
                if (!e.InnerExceptions.All(_ => _ is OperationCanceledException))
                {
                    Log.Error(e, "Failed to load data.");
                    // Nulling cts before the first success lets the next ReloadData start a new
                    // load instead of returning early.
                    if (!dataReady) cts = null;
                }

                return;
            }
            catch (Exception e)
            {
                Log.Error(e, "Failed to load data.");
                if (!dataReady) cts = null;

                return;
            }

            // Back on the main thread before setting dataReady and raising DataUpdated, so
            // subscribers run there.
            await Awaitable.MainThreadAsync();
            dataReady = true;
            DataUpdated?.Invoke(this, reloadSections);
            reloadSections = DataSection.None;
        }

        /// <summary>
        /// If a Coins load is running (reloadSections = Coins) and a Career message arrives, the
        /// Coins load is cancelled and a new load runs with Career | Coins = 6. If the previous
        /// load had finished, reloadSections is None and only Career is loaded.
        /// </summary>
        private void ReloadData(DataSection sections = DataSection.All)
        {
            if (cts != null && !dataReady)
            {
                return;
            }

            if (cts != null)
            {
                cts?.Cancel();
                cts = null;
            }

            // reloadSections still holds the cancelled or failed load's sections here, because
            // LoadData only clears it after it finishes.
            sections |= reloadSections;

            cts = new CancellationTokenSource();
            LoadData(sections, cts.Token).AsyncCall();
        }

        /// <summary>
        /// Finds the equipped "frame" and "wheels" part ids in the current setup and looks them up
        /// among the user's owned items of each category for their title and preview. A missing
        /// part or item yields null.
        /// </summary>
        private async Task LoadAvatarSetupAsync(DataSection sections, CancellationToken ct)
        {
            if (!sections.HasFlag(DataSection.Avatar))
            {
                return;
            }
            
            UserAvatarSetup avatarSetup = await avatarInfoManager.GetCurrentUserAvatarSetupAsync(ct);
            ct.ThrowIfCancellationRequested();

            AvatarPart frame = avatarSetup.Parts.FirstOrDefault(x => x.Category == "frame");
            AvatarPartItem frameItem = (await userAvatarManager.GetUserCategoryPartsAsync("frame"))?.FirstOrDefault(x => x.Id == frame?.Id);
            
            ct.ThrowIfCancellationRequested();
            
            AvatarPart wheel = avatarSetup.Parts.FirstOrDefault(x => x.Category == "wheels");
            AvatarPartItem wheelItem = (await userAvatarManager.GetUserCategoryPartsAsync("wheels"))?.FirstOrDefault(x => x.Id == wheel?.Id);
            
            ct.ThrowIfCancellationRequested();

            // Assigned only after every cancellation check, so a cancelled load keeps the previous
            // values.
            FrameImageUrl = frameItem?.PreviewImageUrl;
            FrameName = frameItem?.Title;
            WheelsName = wheelItem?.Title;
        }

        private void UpdateCareer(DataSection sections)
        {
            if (!sections.HasFlag(DataSection.Career))
            {
                return;
            }

            // With level experience 1000, next level 1500 and overall 1200, points to next level
            // are 300 and progress is (1200 - 1000) / (1500 - 1000) = 0.4; the float cast makes
            // the division fractional.
            CareerLevel = careerManager.GetCurrentLevelViewModel();

            var careerInfo = careerManager.GetCareerInfo();
            CareerLevelData nextLevelData = careerManager.GetNextLevel();
            if (nextLevelData == null)
            {
                CareerPointToNextLevel = null;
                CareerProgressToNextLevel = null;
                return;
            }

            CareerPointToNextLevel = nextLevelData.Experience - careerInfo.ExperienceOverall;
            CareerProgressToNextLevel =
                (float)(careerInfo.ExperienceOverall - CareerLevel.Experience) /
                (nextLevelData.Experience - CareerLevel.Experience);
        }

        private void UpdateCoins(DataSection sections)
        {
            if (!sections.HasFlag(DataSection.Coins))
            {
                return;
            }

            CoinsBalance = coinsManager.GetBalance();
        }

        private void UpdateNotifications(DataSection sections)
        {
            if (!sections.HasFlag(DataSection.UnseenNotifications))
            {
                return;
            }

            UnseenNotificationCount = notificationManager.UnseenNotificationsCount;
        }

        private async Task UpdateFriends(DataSection sections, CancellationToken ct)
        {
            if (!sections.HasFlag(DataSection.Friends))
            {
                return;
            }

            // FriendCount is assigned before the cancellation check, so even a cancelled load can
            // update it.
            var friendCount = await friendManager.GetFriendsCountsAsync();
            FriendCount = friendCount;
            ct.ThrowIfCancellationRequested();
        }

        private void UpdateSubscription(DataSection sections)
        {
            if (!sections.HasFlag(DataSection.Subscription))
            {
                return;
            }

            Subscription = userSubscriptionManager.UserSubscription;
        }

        /// <summary>
        /// Any failure other than cancellation clears TrainingScore and logs a warning instead of
        /// failing the whole load. On cancellation it returns quietly, and the final cancellation
        /// check in LoadData stops publishing.
        /// </summary>
        private async Task UpdateTrainingScore(DataSection sections, CancellationToken ct)
        {
            if (!sections.HasFlag(DataSection.TrainingScore))
            {
                return;
            }
            
            try
            {
                TrainingScoreData trainingScore = await userProfileManager.GetUserTrainingScoreAsync(ct);
                TrainingScore = trainingScore;
                ct.ThrowIfCancellationRequested();
            }
            catch (Exception e)
            {
                if (ct.IsCancellationRequested) return;

                TrainingScore = null;
                Log.Warn(e, "Failed to get training score info from manager");
            }
        }

        private void UpdateDevices(DataSection sections)
        {
            if (!sections.HasFlag(DataSection.Devices))
            {
                return;
            }

            // A source that is not set reads as NotPaired rather than null.
            var bikeDeviceSet = deviceSetManager.BikeDeviceSet;
            DeviceStatusTrainer = bikeDeviceSet.PowerSource?.ConnectionStatus ?? DeviceConnectionStatus.NotPaired;
            DeviceStatusCadence = bikeDeviceSet.CadenceSource?.ConnectionStatus ?? DeviceConnectionStatus.NotPaired;
            DeviceStatusHeartRate = bikeDeviceSet.HeartRateSource?.ConnectionStatus ?? DeviceConnectionStatus.NotPaired;
            DeviceStatusShifting =
                bikeDeviceSet.RemoteControlController?.ConnectionStatus ?? DeviceConnectionStatus.NotPaired;
            // The ?? binds before ?:, so a missing login manager or a false result gives null (no
            // companion). Otherwise the hub's state picks Connected, and any other state picks
            // ErrorOccurred.
            DeviceStatusCompanion = compAppLoginManager?.IsCompAppConnected() ?? false
                ? compAppHub.CompAppConnectionState == CompAppState.Connected
                    ? DeviceConnectionStatus.Connected
                    : DeviceConnectionStatus.ErrorOccurred
                : null;
        }
        
        /// <summary>
        /// Fetches the user's club, hooks the club chat controller's unread counter the first time
        /// the controller is available, then reads the unread count for that club. No club or no
        /// last-read data gives 0.
        /// </summary>
        private async Task UpdateChat(DataSection sections, CancellationToken ct)
        {
            if (!sections.HasFlag(DataSection.Chat))
            {
                return;
            }
            
            try
            {
                ClubData = await socialManager.GetUserClubAsync(ct);

                if (clubChatController == null)
                {
                    clubChatController = socialManager.ClubChatController;

                    if (clubChatController != null)
                    {
                        clubChatController.OnUnreadMessagesCountChanged += OnUnreadChatMessagesChanged;
                    }
                }
                
                if (ClubData == null)
                {
                    ChatUnreadMessages = 0;

                    return;
                }
                
                GroupMessageboardLastReadData lastReadData = 
                    await socialManager.GetGroupMessageboardLastReadAsync(ClubData.Id, ct);

                ChatUnreadMessages = lastReadData?.UnreadCount ?? 0;
            }
            catch (Exception e)
            {
                // A cancelled load leaves the previous count; other errors reset it to 0 and log a
                // warning.
                if (ct.IsCancellationRequested) return;
                ChatUnreadMessages = 0;
                Log.Warn(e, "Failed to get unread club chat messages info from manager");
            }
        }

        /// <summary>
        /// Polls device status every 500 ms once data is ready and publishes only the Devices
        /// section. Cancelling during the delay makes Task.Delay throw, which ends the loop.
        /// </summary>
        private async Task PeriodicUpdate(CancellationToken ct)
        {
            var delay = TimeSpan.FromMilliseconds(500);

            while (!ct.IsCancellationRequested)
            {
                await Task.Delay(delay, ct);

                if (ct.IsCancellationRequested)
                {
                    break;
                }

                // Each tick refreshes the device section directly, so a running load is left to
                // complete.
                if (dataReady)
                {
                    UpdateDevices(DataSection.Devices);
                    DataUpdated?.Invoke(this, DataSection.Devices);
                }
            }
        }

        /// <summary>
        /// Unsubscribes from the aggregator, cancels polling and any load, and detaches the chat
        /// counter handler added in UpdateChat.
        /// </summary>
        public void Dispose()
        {
            messenger?.Unsubscribe(this);

            periodicUpdateCts?.Cancel();
            cts?.Cancel();

            if (clubChatController != null)
            {
                clubChatController.OnUnreadMessagesCountChanged -= OnUnreadChatMessagesChanged;
            }
        }

        /// <summary>
        /// Each message handler requests a reload of the one section its message affects.
        /// </summary>
        void IHandle<UserAvatarSetupChangedMessage>.Handle(UserAvatarSetupChangedMessage _)
        {
            ReloadData(DataSection.Avatar);
        }

        void IHandle<CareerInfoRefreshedMessage>.Handle(CareerInfoRefreshedMessage message)
        {
            ReloadData(DataSection.Career);
        }

        void IHandle<CoinsUpdatedMessage>.Handle(CoinsUpdatedMessage message)
        {
            ReloadData(DataSection.Coins);
        }

        void IHandle<UnseenNotificationsCountUpdatedMessage>.Handle(UnseenNotificationsCountUpdatedMessage message)
        {
            ReloadData(DataSection.UnseenNotifications);
        }

        void IHandle<FriendStatusUpdateUIMessage>.Handle(FriendStatusUpdateUIMessage message)
        {
            // Only switches to Online or Offline change the friend counts, so other statuses are
            // ignored.
            if (message.Status != UserStatusType.Online &&
                message.Status != UserStatusType.Offline)
            {
                return;
            }

            ReloadData(DataSection.Friends);
        }

        void IHandle<UserSubscriptionUpdatedMessage>.Handle(UserSubscriptionUpdatedMessage message)
        {
            ReloadData(DataSection.Subscription);
        }

        void IHandle<CompAppConnectionMessage>.Handle(CompAppConnectionMessage message)
        {
            // Records the connection in the login manager before the reload, because UpdateDevices
            // reports no companion while IsCompAppConnected is false.
            if (!compAppLoginManager.IsCompAppConnected() && message.Action == CompAppState.Connected)
            {
                compAppLoginManager.SetCompAppConnected();
            }

            ReloadData(DataSection.Devices);
        }

        void IHandle<ActivityCreatedMessage>.Handle(ActivityCreatedMessage message)
        {
            HandleActivityCreatedAsync().AsyncCall();
        }

        private async Task HandleActivityCreatedAsync()
        {
            // The cache is invalidated before the reload so that GetUserTrainingScoreAsync fetches
            // a fresh score rather than the cached one.
            await userProfileManager.InvalidateTrainingScoreCacheAsync();
            ReloadData(DataSection.TrainingScore);
        }
        
        /// <summary>
        /// Applies the controller's pushed count directly and raises Chat without starting a load.
        /// </summary>
        private void OnUnreadChatMessagesChanged(int count)
        {
            ChatUnreadMessages = count;
            DataUpdated?.Invoke(this, DataSection.Chat);
        }
    }
}
