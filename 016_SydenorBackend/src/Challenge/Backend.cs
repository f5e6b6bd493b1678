/*
 * Declares the backend's shared contracts as interfaces and enums with no method bodies. They
 * cover challenges, coins, cancellation, dialogs, content and the data store, plus the device
 * layer's adapters, sources and analytics. Several contracts build on one another:
 * ICancellationManager extends ICancellationTokenProvider, which extends
 * IHttpCancellationTokenProvider; IScreenAddress is an IAddressable with a ScreenType;
 * ISampleSource is an ISourceDevice that also raises samples. IContentProvider turns an
 * IAddressable into IContentContainer results, and IContainerBuilder and IContentDataParser each
 * pair a test with an action keyed by ContentEntityType. Many enums give one value two names, so a
 * switch over them can list only one name of each pair.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Sydenor.Backend.Utils;
using Sydenor.Http;

namespace Sydenor.Backend.Challenge
{
    /// <summary>
    /// Challenges are addressed by a string id when registering and unregistering, while the
    /// workout lookup takes an int workout id, so the two keys are not interchangeable.
    /// </summary>
    public interface IChallengeManager
    {
        /// <summary>
        /// The filter defaults to null, so callers may omit it.
        /// </summary>
        Task<IReadOnlyList<Models.ChallengeItem>> GetChallengesAsync(ChallengesQueryFilter filter = null);
        /// <summary>
        /// The challenges that have the workout as one of their segments.
        /// </summary>
        Task<IReadOnlyList<Models.ChallengeItem>> GetWorkoutChallengesAsync(int workoutId);
        Task RegisterToChallengeAsync(string id);
        Task UnregisterFromChallengeAsync(string id);
    }

    /// <summary>
    /// Asc is 0, so a default-initialized OrderDirection means ascending.
    /// </summary>
    public enum OrderDirection
    {
        Asc,
        Desc
    }

    /// <summary>
    /// StartDateTime is 0 and therefore the default ordering field.
    /// </summary>
    public enum OrderType
    {
        StartDateTime,
        EndDateTime
    }
}

namespace Sydenor.Backend.Challenge.Models
{
    /// <summary>
    /// The converter is Newtonsoft's, because System.Text.Json is imported but has no JsonConverter
    /// attribute in that namespace. Values are written and read as names such as "Distance" rather
    /// than numbers, and System.Text.Json serializers ignore this attribute.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum ChallengeSegmentType
    {
        Attribute,
        Distance,
        Route,
        /// <summary>
        /// EnumMember changes only this member's text: StringEnumConverter writes SingleDistance as
        /// "single_distance" and reads that string back to it, while the other members keep their
        /// declared spelling.
        /// </summary>
        [EnumMember(Value = "single_distance")]
        SingleDistance,
        Time,
        Workout,
        Scene
    }
}

namespace Sydenor.Backend.ClubChallenge.Models
{
    /// <summary>
    /// Unknown is 0, so an unset reason reads as Unknown.
    /// </summary>
    public enum ClubChallengeExceptionReason
    {
        Unknown,
        NotApplicable,
        AlreadyLocked,
        MaxLocksReached,
        NotInChallenge,
        NotLockedByUser,
        WrongPhase,
        AlreadyPoked,
        TargetDonePicking
    }
}

namespace Sydenor.Backend.Coins
{
    /// <summary>
    /// GetBalance is synchronous, while RefreshBalanceAsync yields a balance after awaiting. Each
    /// charge returns the balance together with an Exception value, so a caller inspects
    /// ChargeException in the tuple beside Balance.
    /// </summary>
    public interface ICoinsManager
    {
        int GetBalance();
        /// <summary>
        /// The token defaults to CancellationToken.None, which never cancels.
        /// </summary>
        Task<int> RefreshBalanceAsync(CancellationToken ct = default);
        Task<(int Balance, Exception ChargeException)> ChargePartAsync(string id);
        Task<(int Balance, Exception ChargeException)> ChargePresetAsync(string id);
    }
}

namespace Sydenor.Backend.Common.Cancellation
{
    /// <summary>
    /// Combines token access through ICancellationTokenProvider with control: cancelling the
    /// operation group, the user-operation group or everything, cancelling a custom child token by
    /// its string id, UserInit, and Dispose from IDisposable.
    /// </summary>
    public interface ICancellationManager : ICancellationTokenProvider, IDisposable
    {
        void CancelAllOperations();
        void CancelAllUserOperation();
        void CancelAll();
        void CancelCustomChildUserToken(string id, bool reinit = false);
        void CancelCustomChildOperationToken(string id, bool reinit = false);
        void CancelCustomChildRootToken(string id, bool reinit = false);
        void UserInit();
    }

    /// <summary>
    /// Hands out the CancellationTokenSource objects themselves, unlike ICancellationTokenProvider,
    /// which hands out tokens; TokenSourceDefinition picks the source for Cancel, CancelAndDispose
    /// and Dispose. Calling Cancel on a disposed CancellationTokenSource throws
    /// ObjectDisposedException, so on any one source cancellation must come before disposal.
    /// </summary>
    public interface ICancellationSourceProvider : IDisposable
    {
        CancellationTokenSource GetRootTokenSource();
        CancellationTokenSource GetCustomChildRootTokenSource(string id);
        CancellationTokenSource GetOperationTokenSource();
        CancellationTokenSource GetUserOperationTokenSource();
        CancellationTokenSource GetCustomChildUserOperationSource(string id);
        AggregatedCancellationTokenSource CreateTimeoutChildUserOperationSource(TimeSpan timeout);
        CancellationTokenSource GetCustomChildOperationSource(string id);
        void Cancel(TokenSourceDefinition tsId);
        void CancelAndDispose(TokenSourceDefinition tsId);
        void Dispose(TokenSourceDefinition tsId);
    }

    /// <summary>
    /// Exposes CancellationToken values only. A token can observe cancellation and register
    /// callbacks but cannot trigger it, so consumers of this interface cannot cancel the sources
    /// behind it.
    /// </summary>
    public interface ICancellationTokenProvider : IHttpCancellationTokenProvider
    {
        CancellationToken GetRootToken();
        CancellationToken GetCustomChildUserOperationToken(string id);
        CancellationToken GetCustomChildOperationToken(string id);
        CancellationToken GetCustomChildRootToken(string id);
    }
}

namespace Sydenor.Backend.Common.Enums
{
    /// <summary>
    /// Event is 0, so default(EntityType) is Event.
    /// </summary>
    public enum EntityType
    {
        Event,
        Route,
        Workout
    }
}

namespace Sydenor.Backend.Common.Interfaces
{
    public interface IWithId
    {
        int Id { get; }
    }
}

namespace Sydenor.Backend.Common.ScreenSystem
{
    /// <summary>
    /// Declared smallest to largest, so XS is 0 and XL is 4, and numeric comparisons follow size,
    /// e.g. M (2) &lt; L (3).
    /// </summary>
    public enum ScalingModifier
    {
        XS,
        S,
        M,
        L,
        XL
    }
}

namespace Sydenor.Backend.CompApp
{
    public interface ICompAppDialogService
    {
        void Show(CompAppDialog dialog);
        void Close();
        void Close(string dialogType);
    }
}

namespace Sydenor.Backend.ContentProvider
{
    /// <summary>
    /// Because RootAddress and AbsoluteAddress are both 0, a switch can hold only one of them as a
    /// case label (a second is a duplicate-case compile error), and ToString on 0 may return either
    /// name.
    /// </summary>
    public enum AddressType
    {
        AbsoluteAddress,
        RelativeAddress,

        // Another name of AbsoluteAddress (same value): a screen's address, the root of its containers.
        RootAddress = AbsoluteAddress,
    }

    /// <summary>
    /// Every member is a const string, so C# copies the value into each compiled caller; a change
    /// here reaches other assemblies only after they are rebuilt.
    /// </summary>
    public static class AddressableConstants
    {
        public static class ContentDataTypeAnalytics
        {
            /// <summary>
            /// Lowercase hyphenated names, one per kind of content entry or tile.
            /// </summary>
            public const string Route = "route";
            public const string RouteCollectionTile = "route-collection-tile";
            public const string RouteSegmentLeaderboardTile = "route-segment-leaderboard-tile";
            public const string Workout = "workout";
            public const string Challenge = "challenge";
            public const string GlobalChallenge = "global-challenge";
            public const string GlobalChallengeStage = "global-challenge-stage";
            public const string Event = "event";
            public const string EventInvitation = "event-invitation";
            public const string TrainingPlan = "training-plan";
            public const string QuestLog = "quest-log";
            public const string Friend = "friend";
            public const string Club = "club";
            public const string Community = "community";
            public const string Reward = "reward";
            public const string LongTermChallenge = "long-term-challenge";
            public const string Achievement = "achievement";
            public const string AchievementReward = "achievement-reward";
            public const string AddressRedirect = "address-redirect";
            public const string WorkoutCollectionTile = "workout-collection-tile";
            public const string CustomTile = "custom-tile";
            public const string NewContent = "new-content";
            public const string PromoTile = "promo-tile";
            public const string NotImplementedTile = "not-implemented-tile";
            public const string ClubChallenge = "club-challenge";
        }

        public static class ScreenTabAnalytics
        {
            public const string HomeTab = "home";
            public const string SearchTab = "search";
            public const string EventTab = "events";
            public const string RouteTab = "routes";
            public const string WorkoutTab = "workouts";
            public const string SocialTab = "social";
        }

        /// <summary>
        /// Detail views carry slash-separated paths under their parent screen. For example,
        /// GlobalChallengeStageRewardView is "dashboard/detail/global-challenge/stage-reward", one
        /// level below GlobalChallengeDetailScreen, and AvatarPreviewScreen sits under the quest
        /// log path.
        /// </summary>
        public static class ScreenTypeAnalytics
        {
            public const string DashboardScreen = "dashboard";
            public const string GlobalChallengeDetailScreen = "dashboard/detail/global-challenge";
            public const string GlobalChallengeStageRewardView = "dashboard/detail/global-challenge/stage-reward";
            public const string GlobalChallengeDescriptionView = "dashboard/detail/global-challenge/description";
            public const string QuestLogDetailScreen = "dashboard/detail/quest-log";
            public const string AvatarPreviewScreen = "dashboard/detail/quest-log/reward-preview";
            public const string WorkoutSettingsScreen = "workout-settings";
            public const string VirtualPartnerSelectionScreen = "virtual-partner-selection";
            public const string UserMenuScreen = "user-menu";
            public const string UserProfile = "user-profile";
            public const string Login = "login";
            public const string PairedDevices = "paired-devices";
            public const string CollectionSortingScreen = "collection-sorting";
            public const string NotificationScreen = "notification-screen";
        }
    }

    /// <summary>
    /// Regular tabs run from HomeTab 0 to NewContentTab 7, and the two aliases add no values:
    /// Dashboard is 0 and Adventure is ChallengesTab, 5. Enum.Parse of either alias yields that
    /// tab.
    /// </summary>
    public enum DashboardScreenTab
    {
        HomeTab,
        RouteTab,
        WorkoutTab,
        EventTab,
        SearchTab,
        ChallengesTab,
        SocialTab,
        NewContentTab,

        // The names deep links and the UI controller use for the same tabs.
        Dashboard = HomeTab,
        Adventure = ChallengesTab
    }

    /// <summary>
    /// Every With... and Without... member returns an IAddressable instead of void, so callers keep
    /// the returned address and can chain calls. Typed parameter access is constrained to struct,
    /// which excludes string; that is why GetParameter and TryGetParameter also have separate
    /// string overloads.
    /// </summary>
    public interface IAddressable : IEquatable<IAddressable>
    {
        AddressType Type { get; }
        IReadOnlyList<string> Components { get; }
        AddressParameters Parameters { get; }
        string Path { get; }
        bool ShouldSkipCache { get; }
        /// <summary>
        /// Called with no argument, shouldSkipCache is true.
        /// </summary>
        IAddressable WithCacheOmit(bool shouldSkipCache = true);
        IAddressable WithComponent(params string[] components);
        IAddressable WithRelativePart(IAddressable address);
        bool IsSubAddressOf(IAddressable address, bool includeParameters = false);
        bool IsOfScreen(IScreenAddress address);
        bool IsScreen(IScreenAddress address);
        T GetParameter<T>(string key) where T : struct;
        bool TryGetParameter<T>(string key, out T value) where T : struct;
        string GetParameter(string key);
        bool TryGetParameter(string key, out string value);
        IAddressable WithUpdatedParameters(AddressParameters parameters);
        IAddressable WithUpdatedParameter(string key, string value);
        IAddressable WithUpdatedParameter<T>(string key, T value) where T : struct;
        IAddressable WithoutParameter(string key);
    }

    /// <summary>
    /// GetContentContainerAsync yields one IContentContainer for an address, while LoadMoreAsync
    /// yields a list for an address plus an ILoadMoreContext. forceLoad defaults to false, and
    /// every token defaults to CancellationToken.None.
    /// </summary>
    public interface IContentProvider
    {
        Task<Container.IContentContainer> GetContentContainerAsync(IAddressable address, bool forceLoad = false, CancellationToken ct = default);
        Task<IReadOnlyList<Container.IContentContainer>> LoadMoreAsync(IAddressable address, LoadMore.ILoadMoreContext loadMore, CancellationToken ct = default);
        Task<bool> InitializeContentProvider(CancellationToken ct = default);
    }

    public interface IScreenAddress : IAddressable
    {
        ScreenType ScreenType { get; }
    }

    /// <summary>
    /// Members before the alias block take implicit values counting from DashboardScreen = 0.
    /// Inserting a name in the middle therefore shifts every later number, and every alias pointing
    /// at a later screen moves with it; any integer stored or sent elsewhere would then name a
    /// different screen.
    /// </summary>
    public enum ScreenType
    {
        // Some screens have two names of one value: the first commit's, which the links, the backend and the
        // screens' address checks spell, and a second name the resolvers and the callers use (below). An address's path is
        // the name declared first (ScreenTypeHelper.ToPath); ToString may give either name.
        DashboardScreen,
        RouteDetailScreen,
        EventDetailScreen,
        EventInvitationDetailScreen,
        ChallengeDetailScreen,
        WorkoutDetailScreen,
        PowerControlWorkoutDetailScreen,
        SlopeControlWorkoutDetailScreen,
        TrainingPlanDetailScreen,
        CollectionDetailScreen,
        QuestLogDetailScreen,
        SearchWorkoutsFilterScreen,
        NotificationScreen,
        WeeklyGoalsDetailScreen,
        SearchScreen,
        FriendsOverviewScreen,
        UserDetailScreen,
        GlobalChallengeDetailScreen,
        GlobalChallengeStageRewardView,
        GlobalChallengeDescriptionView,
        AchievementsScreen,
        AchievementDetailScreen,
        TrophiesScreen,
        VideoPlayerScreen,
        WorkoutSettingsScreen,
        VirtualPartnerSelectionScreen,
        CollectionSortingScreen,
        SwimLaneDetailScreen,
        UserMenu,
        AvatarPreview,
        LongTermChallengeDetailScreen,
        AvatarPresets,
        SydenorPresetsScreen,
        GenderSelection,
        WelcomeToSydenor,
        ClubDetailScreen,
        ClubLeaderboardScreen,
        GroupMembersScreen,
        CommunityDetailScreen,
        Garage,
        TrainingPlansScreen,
        ClubChallengeDetailScreen,
        ClubChallengeMembersScreen,
        ClubChallengeLeaderboardScreen,
        UserProfile,
        Login,
        PairedDevices,
        Career,
        FriendDetailScreen,
        GroupMemberDetailScreen,
        SearchRoutesScreen,
        Achievements,
        // A campaign address that opens the club challenge named by its club-challenge-id parameter.
        MakeMeFit,
        // Content screens that the screen address resolver (010) opens.
        Race,
        Tour,
        ActivityScreen,
        RecentActivities,
        Explorer,
        People,
        RecordingLog,
        Workouts,
        Episode,
        SimpleContent,
        Article,
        GlobalChallengeMenu,
        AvatarPresetSetup,
        // The garage as the user menu's Customization, the profile's customization and the gender selection name it.
        CustomizationMenu,
        Customization,
        GarageMain,
        // The names that the resolver and the callers give the screens above.
        Dashboard = DashboardScreen,
        WorkoutFtpSettings = WorkoutSettingsScreen,
        WorkoutFilters = SearchWorkoutsFilterScreen,
        Notifications = NotificationScreen,
        Sorting = CollectionSortingScreen,
        /// <summary>
        /// Sorting and RouteSearchSort both equal CollectionSortingScreen, so all three names are
        /// one value.
        /// </summary>
        RouteSearchSort = CollectionSortingScreen,
        TrainingPlans = TrainingPlansScreen,
        Trophies = TrophiesScreen,
        Workout = WorkoutDetailScreen,
        Route = RouteDetailScreen,
        Event = EventDetailScreen,
        Challenge = ChallengeDetailScreen,
        Friend = FriendDetailScreen,
        GlobalChallengeRewards = GlobalChallengeStageRewardView,
        GlobalChallengeDescription = GlobalChallengeDescriptionView,
        VideoPlayer = VideoPlayerScreen,
        /// <summary>
        /// AvatarSetup points at GenderSelection, and AvatarPreset points at SydenorPresetsScreen
        /// rather than AvatarPresets.
        /// </summary>
        AvatarSetup = GenderSelection,
        AvatarPreset = SydenorPresetsScreen,
        FirstRunTutorial = WelcomeToSydenor,
        WeeklyGoals = WeeklyGoalsDetailScreen,
        Club = ClubDetailScreen,
        ClubLeaderboard = ClubLeaderboardScreen,
        ClubMembers = GroupMembersScreen,
        Community = CommunityDetailScreen,
        QuestLog = QuestLogDetailScreen,
        ClubMemberDetail = GroupMemberDetailScreen,
        Profile = UserProfile,
        CareerDetail = Career,
        /// <summary>
        /// CareerScreen equals UserProfile, as Profile does, while CareerDetail equals Career, so
        /// CareerScreen and CareerDetail are different screens.
        /// </summary>
        CareerScreen = UserProfile,
        MyGarage = Garage
    }
}

namespace Sydenor.Backend.ContentProvider.Api.Parser
{
    /// <summary>
    /// Parse returns object, so the caller casts the result to the type it expects for the given
    /// entity and container types; CanParse tests the same ContentEntityType.
    /// </summary>
    public interface IContentDataParser
    {
        bool CanParse(SoldeTia.Bff.Model.Content.ContentEntityType entityType);
        object Parse(JsonElement dataJson, SoldeTia.Bff.Model.Content.ContentEntityType entityType, SoldeTia.Bff.Model.Content.ContentDataContainerType container, JsonSerializerOptions options);
    }
}

namespace Sydenor.Backend.ContentProvider.Container
{
    public interface IContentContainer
    {
        IAddressable Address { get; }
    }

    public interface ICustomWidthTileContainer
    {
        float TileWidth { get; }
    }

    /// <summary>
    /// T is covariant (out), so an IDataContentContainer of a more derived content type can be used
    /// where one of a base IContentData type is expected.
    /// </summary>
    public interface IDataContentContainer<out T> : IDataContentContainer where T : Model.IContentData
    {
        T Data { get; }
    }

    /// <summary>
    /// A tile container is also a data container and adds a BaseTileViewModel.
    /// </summary>
    public interface ITileContainer : IDataContentContainer
    {
        Model.BaseTileViewModel ViewModel { get; }
    }

    /// <summary>
    /// Tiny to Huge run 0 to 4 and PersonalFeed is 5, so an ordinal test such as size &gt;= Large
    /// also matches PersonalFeed.
    /// </summary>
    public enum TileSizeType
    {
        Tiny,
        Small,
        Medium,
        Large,
        Huge,
        /// <summary>
        /// The personal feed's own tile layout, apart from the regular sizes.
        /// </summary>
        PersonalFeed
    }
}

namespace Sydenor.Backend.ContentProvider.Container.Builder
{
    /// <summary>
    /// Pairs a test on ContentEntityType with building an IContentContainer from one
    /// ContentDataContainerContractData.
    /// </summary>
    public interface IContainerBuilder
    {
        bool CanBuild(SoldeTia.Bff.Model.Content.ContentEntityType entityType);
        IContentContainer Build(SoldeTia.Bff.Model.Content.ContentDataContainerContractData dataContainer);
    }
}

namespace Sydenor.Backend.ContentProvider.LoadMore
{
    public interface ILoadMoreContext
    {
        int Limit { get; }
    }
}

namespace Sydenor.Backend.DataStore
{
    /// <summary>
    /// UpdateDataStoreAsync takes a delegate that edits a DataStoreData instance rather than taking
    /// replacement data; OnInitialized is a plain Action with no arguments.
    /// </summary>
    public interface IDataStoreManager
    {
        event Action OnInitialized;
        User.Settings.UserSettingsDataRemote GetUserSettings();
        Task UpdateDataStoreAsync(Action<Model.DataStoreData> dataModification, CancellationToken cancellationToken = default);
    }
}

namespace Sydenor.Backend.Device
{
    /// <summary>
    /// None is -1 and Simulator is 0, so default(ConnectionInterface) is Simulator, not None; code
    /// that needs "no interface" must set None explicitly. HID equals UnityInputDevice (4).
    /// </summary>
    public enum ConnectionInterface
    {
        None = -1,
        Simulator,
        BLE,
        ANT,
        WFTNP,
        UnityInputDevice,

        // A HID remote read through the engine's input system.
        HID = UnityInputDevice
    }

    /// <summary>
    /// Unknown is 0 and therefore the default state.
    /// </summary>
    public enum DeviceAdapterState
    {
        Unknown,
        Unavailable,
        NotReady,
        On,
        Disposed
    }

    /// <summary>
    /// Backed by long, giving 64 flag bits; only bit 0 is defined, so InternalShifting is 1 and
    /// None is 0.
    /// </summary>
    [Flags]
    public enum DeviceCapability : long
    {
        None = 0,
        InternalShifting = 1L << 0
    }

    public enum DeviceConnectionChangeReason
    {
        Connecting,
        Connected,
        Failed,
        Canceled
    }

    public enum DeviceConnectionStatus
    {
        Connecting,
        Connected,
        Disconnected,
        Released,
        NotPaired,
        ErrorOccurred
    }

    /// <summary>
    /// Each name is one bit of a 16-bit field; bits 0 to 12 are used, the highest being HrSpeed at
    /// 4096. Power plus heart rate combine as CyclingPower | HeartRate = 1 | 4 = 5, and a mask test
    /// checks one bit.
    /// </summary>
    [Flags]
    public enum DeviceSourceType : ushort
    {
        None = 0,
        CyclingPower = 1 << 0,
        CyclingSpeedToPower = 1 << 1,
        HeartRate = 1 << 2,
        CyclingCadence = 1 << 3,
        CyclingControllable = 1 << 4,
        [ObsoleteRunningMode]
        RunningPower = 1 << 5,
        [ObsoleteRunningMode]
        RunningSpeed = 1 << 6,
        [ObsoleteRunningMode]
        RunningCadence = 1 << 7,
        [ObsoleteRunningMode]
        RunningControllable = 1 << 8,
        RemoteControl = 1 << 9,
        Mobile = 1 << 10,
        // The trainer that the Direct WiFi autoscan connects; the bike set keeps it beside the others.
        DwfiDevice = 1 << 11,
        HrSpeed = 1 << 12
    }

    /// <summary>
    /// State covers the adapter as a whole and GetState covers one of its Interfaces. Devices are
    /// created from a DeviceInfo, checked with IsDeviceCreated, listed by GetDevices and released
    /// with ReleaseDevice.
    /// </summary>
    public interface IDeviceAdapter : IDisposable
    {
        IEnumerable<ConnectionInterface> Interfaces { get; }
        DeviceAdapterState State { get; }
        DeviceAdapterState GetState(ConnectionInterface connectionInterface);
        bool StartScan();
        void StopScan();
        bool IsScanning { get; }
        bool IsDeviceCreated(DeviceInfo deviceInfo);
        BaseDevice CreateDevice(DeviceInfo deviceInfo);
        bool ReleaseDevice(BaseDevice device);
        IEnumerable<BaseDevice> GetDevices();
        bool IsDisposed { get; }
        void Reset();
        SignalStrength SignalStrength(string deviceAddress);
    }

    public interface IDeviceCapabilityProcessor
    {
        bool SupportsCapability(DeviceCapability capability);
    }

    public interface IDeviceCommandProcessor
    {
        bool SupportsCommands(Commands.CommandType command);
        bool SendCommand(Commands.Command command);
    }

    /// <summary>
    /// TotalWeight is its own property beside UserWeight and BikeWeight; all values are double, and
    /// no units are given here.
    /// </summary>
    public interface IDeviceEnvironment
    {
        double UserWeight { get; }
        double BikeWeight { get; }
        double WheelCircumference { get; }
        double TotalWeight { get; }
        double WindSpeed { get; }
        double RollingResistanceCoefficient { get; }
    }

    /// <summary>
    /// BleServices lists services as strings, while HasService and HasCharacteristic take Guid
    /// values, so the two forms differ in type.
    /// </summary>
    public interface IDeviceInfo
    {
        ConnectionInterface Interface { get; }
        string Address { get; }
        string PhysicalAddress { get; }
        string Name { get; }
        string Manufacturer { get; }
        byte[] ManufacturerData { get; }
        int? BatteryLevel { get; }
        IEnumerable<int> PnPId { get; }
        string ModelNumber { get; }
        string SerialNumber { get; }
        string FwRevision { get; }
        string HwRevision { get; }
        string SwRevision { get; }
        string Location { get; }
        IEnumerable<string> BleServices { get; }
        IReadOnlyDictionary<string, IEnumerable<string>> BleCharacteristics { get; }
        bool HasService(Guid serviceId);
        bool HasCharacteristic(Guid characteristicId);
        IEnumerable<SydenorAttribute> SupportedAttributes { get; }
        DeviceSourceType SupportedSourceTypes { get; }
        Commands.CommandType SupportedCommands { get; }
        string UnityInputDeviceInterfaceName { get; }
        string UnityInputDeviceClass { get; }
        string UnityInputDeviceCapabilities { get; }
    }

    /// <summary>
    /// ResistanceModeChanged passes the new ResistanceMode to its handlers.
    /// </summary>
    public interface IResistanceGearTarget
    {
        ResistanceMode ResistanceMode { get; }
        event Action<ResistanceMode> ResistanceModeChanged;
        bool SetTargetGear(Commands.TargetGearParameter parameter);
        bool SupportTargetGear { get; }
        bool HasShiftingIndicator { get; }
    }

    /// <summary>
    /// Extends ISourceDevice with a push path (SampleChanged) and a pull path (CurrentValue for one
    /// attribute).
    /// </summary>
    public interface ISampleSource : ISourceDevice
    {
        IEnumerable<SydenorAttribute> SupportedAttributes { get; }
        event EventHandler<Training.Sample.TrainingSample> SampleChanged;
        Training.Sample.TrainingSample CurrentValue(SydenorAttribute attribute);
    }

    /// <summary>
    /// CreateSource combines stored SourceDeviceData with an IDeviceAdapter into an ISampleSource;
    /// CreateEmptyBikeSet takes no arguments.
    /// </summary>
    public interface ISampleSourceFactory
    {
        ISampleSource CreateSource(SourceDeviceData deviceData, IDeviceAdapter deviceAdapter);
        global::Sydenor.Backend.DeviceSet.BikeDeviceSet CreateEmptyBikeSet();
    }

    public interface ISourceDevice
    {
        DeviceSourceType SupportedSourceTypes { get; }
        IEnumerable<BaseDevice> SourceDevices { get; }
        SourceDeviceType Type { get; }
        List<DeviceInfoData> ToSourceDevicesData();
    }

    public interface IUnityInputDeviceProvider
    {
        IEnumerable<IDeviceInfo> GetConnectedDevices();
    }

    /// <summary>
    /// None is 0, the default mode.
    /// </summary>
    public enum ResistanceMode
    {
        None,
        Erg,
        Sim
    }

    public enum SourceDeviceType
    {
        SimpleDevice,
        DistributedSystem,
        ClassicTrainer,
        BikeDeviceSet,
        RunDeviceSet,
        ResistanceController,
        RemoteControlController
    }

    /// <summary>
    /// Unknown is -1, so default(VirtualShiftingState) is NotSupported (0), not Unknown.
    /// </summary>
    public enum VirtualShiftingState
    {
        Unknown = -1,
        NotSupported,
        SupportedOff,
        SupportedOn,
        Integrated
    }
}

namespace Sydenor.Backend.Device.Analytics
{
    /// <summary>
    /// The connection, failed-connection, auto-connection and scan reports are async, while
    /// ConnectionStarted and ScanStarted are synchronous and take no data.
    /// </summary>
    public interface ISensorAnalyticsManager
    {
        Task CreateAndSendSensorConnectionAsync(DeviceSourceType sensorType, ConnectionInterface connInterface, string sensorName, ZwiftProtocolInfo? zwiftProtocol = null, IDeviceInfo deviceInfo = null);
        Task CreateAndSendSensorConnectionFailedAsync(DeviceSourceType sensorType, ConnectionInterface connInterface, string sensorName, bool cancelledByUser);
        Task CreateAndSendAutoConnectionAsync(global::Sydenor.Backend.DeviceSet.BaseDeviceSet deviceSet, IEnumerable<ConnectionInterface> cis, bool cancelledByUser, IEnumerable<ZwiftProtocolInfo?> zwiftProtocols = null);
        Task CreateAndSendSensorScanAsync(IEnumerable<DeviceInfo> devices, IEnumerable<ConnectionInterface> cis);
        void ConnectionStarted();
        void ScanStarted();
    }
}
