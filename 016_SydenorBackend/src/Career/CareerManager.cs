using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using SoldeTia.Bff.Client;
using Caliburn.Micro;
using Sydenor.Backend.Career.CareerInfo;
using Sydenor.Backend.Achievement;
using Sydenor.Backend.Achievement.Model;
using Sydenor.Backend.Auth.AuthService;
using Sydenor.Backend.Career.Histogram;
using Sydenor.Backend.Career.Levels;
using Sydenor.Backend.Career.Model;
using Sydenor.Backend.Career.Session;
using Sydenor.Backend.Activity;
using Sydenor.Backend.Activity.Upload;
using Sydenor.Backend.Network.SignalR.Hubs.ServerEvent.Messages.EntityUpdate;
using Sydenor.Backend.Refreshing;
using Sydenor.Backend.Settings;
using Sydenor.Backend.Storage;
using Sydenor.Backend.Utils;
using SoldeTia.Bff.Model.Response;
using Sydenor.Backend.WeeklyGoal;
using PeldaRia.Logging;
using PeldaRia.Maths;
using NLog;
using Sydenor.Http;
using Sydenor.Http.Core;
using PeldaRia.Utils.Threading;
using PeldaRia.Utils;

namespace Sydenor.Backend.Career
{
    /// <summary>
    /// Manages <see cref="CareerManager"/>'s data. Caches all career related data.
    /// </summary>
    public class CareerManager : EventAggregatorSubscriber, ICachedData, IDataEditable<CareerInfoData>,
        IHandle<ActivityUploadStatusMessage>, IHandle<ActivityCreatedMessage>, IHandle<WeeklyGoalClaimedMessage>,
        IUserMandatoryDataLoader, IRefreshable
    {
        private static readonly ILogger Log = SydenorLogger.GetLogger();
        private static readonly TimeSpan CareerLevelsRefreshSpan = AppConfig.Development.AlwaysSchedule
            ? TimeSpan.FromMinutes(1)
            : TimeSpan.FromDays(1);

        private static readonly TimeSpan CareerInfoRefreshSpan = AppConfig.Development.AlwaysSchedule
            ? TimeSpan.FromSeconds(30)
            : TimeSpan.FromMinutes(20);

        private static readonly TimeSpan CareerAchievementsRefreshSpan = AppConfig.Development.AlwaysSchedule
            ? TimeSpan.FromSeconds(30)
            : TimeSpan.FromMinutes(20);

        private const int RefreshRepeatSeconds = 10;

        public CacheSyncOne<List<CareerLevelData>> CareerLevelsCacheSync
        {
            get;
        }

        public CacheSyncOne<CareerInfoData> CareerInfoCacheSync { get; }

        public CacheSyncOne<List<CareerAchievementData>> CareerAchievementsCacheSync { get; }

        internal CacheSyncOne<CareerHistogramData> CareerHistogramCacheSync { get; }

        /// <summary>
        /// Max. amount of time for which career info refresh will be stopped when User does an activity and needs 
        /// to upload it to the server.
        /// </summary>
        public TimeSpan CacheRefreshDisabledLong { get; set; } = TimeSpan.FromSeconds(30);

        /// <summary>
        /// If User saves offline activity and has already valid internet connection, we need to react faster than
        /// in <see cref="CacheRefreshDisabledLong"/> due to offline activity upload.
        /// </summary>
        public TimeSpan CacheRefreshDisabledShort { get; set; } = TimeSpan.FromSeconds(5);

        /// <summary>
        /// When User upload activity to the server, server send a message and career info should be refreshed.
        /// Server is still quite slow, so we do it with 4 seconds delay to have fresh career info data.
        /// </summary>
        public TimeSpan ActivityCreatedRefreshDelay { get; set; } = TimeSpan.FromSeconds(4);

        private readonly CareerDao careerDao;

        private readonly IBffAchievementClient achievementClient;
        private readonly IBffCareerClient careerClient;
        private readonly IHttpRequestManager requestManager;
        private readonly IOAuthTokenProvider tokenProvider;

        private readonly string ownerFirebaseUid;

        /// <summary>
        /// This is ordered list of all career levels the User can unlock during the career. Previous level has lower Exp
        /// value than the next one. Only public internally via <see cref="GetCareerLevels"/>
        /// </summary>
        private List<CareerLevelData> levels;

        /// <summary>
        /// Calculated from the <see cref="levels"/> list. Must be in sync with it.
        /// </summary>
        private List<int> mainLevelSublevelsMapping;

        /// <summary>
        /// This is ordered list of all main career levels the User can unlock during the career. Previous level has lower
        /// Exp value than the next one. Only public internally via <see cref="GetMainLevels"/>
        /// </summary>
        private List<CareerMainLevelData> mainLevels;

        private CareerInfoData infoInternal;

        private CareerHistogramData histogram;

        private List<CareerAchievementData> achievements;

        /// <summary>
        /// Career info refresh might be blocked even Server data is Offline Activity data.
        /// If key exists in the map but time is expired, we don't have to do anything right
        /// now. Disable will be purged when value is requested.
        /// </summary>
        private readonly Dictionary<object, DateTime> careerInfoRefreshDisabledOn = new Dictionary<object, DateTime>();

        /// <summary>
        /// Tracks all active sessions. Count of the items in the collection describes if there is an active session or not.
        /// If session is not active (Count == 0) so everything is ready to fetch data from server and save them to DAO.
        /// Otherwise we need to hold somehow refreshed data but not save it until sessions goes out of the scope. 
        /// </summary>
        private readonly HashSet<CareerTrainingSession> managedSessions = new HashSet<CareerTrainingSession>();

        private readonly SchedulePolicyAsync careerScheduler;

        public CareerManager(string firebaseUid, IBffAchievementClient achievementClient, IBffCareerClient careerClient,
            IHttpRequestManager requestManager = null, IOAuthTokenProvider tokenProvider = null) : base()
        {
            this.requestManager = requestManager ?? IoC.Get<IHttpRequestManager>();
            this.tokenProvider = tokenProvider ?? IoC.Get<IOAuthTokenProvider>();
            this.achievementClient = achievementClient ?? IoC.Get<IBffAchievementClient>();
            this.careerClient = careerClient ?? IoC.Get<IBffCareerClient>();
            ownerFirebaseUid = firebaseUid;
            careerDao = new CareerDao(firebaseUid);
            CareerLevelsCacheSync = new CacheSyncOne<List<CareerLevelData>>(GetCareerLevelsInternal,
                RefreshCareerLevels, CareerLevelsRefreshSpan);
            CareerInfoCacheSync =
                new CacheSyncOne<CareerInfoData>(GetCareerInfoInternal, RefreshCareerInfo, CareerInfoRefreshSpan);
            CareerAchievementsCacheSync = new CacheSyncOne<List<CareerAchievementData>>(
                GetCareerAchievementsInternal, RefreshCareerAchievements, CareerAchievementsRefreshSpan);
            CareerHistogramCacheSync = new CacheSyncOne<CareerHistogramData>(GetCareerHistogramInternal,
                RefreshCareerOverview, CareerLevelsRefreshSpan);
            Init();

            // Repeats every RefreshRepeatSeconds; each run refreshes only the caches that have
            // expired.
            careerScheduler = SchedulePolicyFactory.ClockSchedulePolicyAsync(RefreshRepeatSeconds,
                TryRefreshCareerCaches);
        }

        /// <summary>
        /// It changes to <see cref="GetCareerInfo"/>, <see cref="GetCareerAchievements"/> and refresh calls
        /// after a session is created. Data will be frozen to the creation time. All refresh call will result in
        /// obsolete cache response until a session is destroyed (<see cref="IsSessionActive"/> false).
        /// <para>
        /// After a refresh call has been made, all data are updated but not saved in DAO until a session is finished
        /// or is destroyed (<see cref="IsSessionActive"/> false). At this time the data are update if session are saved,
        /// otherwise nothing is changed.
        /// </para>
        /// </summary>
        public bool IsSessionActive => managedSessions.Count > 0;

        /// <summary>
        /// Create session with modified values in <see cref="CareerManager"/>. Even there can be multiple sessions
        /// of <see cref="CareerTrainingSession"/> active, only one of them is the "active one" and can be saved
        /// through calling <see cref="SaveSession"/>.
        /// <para>
        /// Session is told the "current status" no matter cached data are refreshed or not.
        /// </para>
        /// </summary>
        public CareerTrainingSession CreateSession()
        {
            var session = new CareerTrainingSession(new CareerManagerCareerStatus(this));
            session.CareerLevelChanged += OnCareerLevelChanged;
            session.AchievementCompleted += OnAchievementCompleted;
            managedSessions.Add(session);
            return session;
        }

        /// <summary>
        /// Save session's values and stop managing the session.
        /// </summary>
        public bool SaveSession(CareerTrainingSession session) 
        {
            if (!managedSessions.Contains(session))
            {
                return false;
            }

            // The values written here are read through GetCareerInfo and GetCareerAchievements
            // while the session is still managed, so they already include the session's changes.
            // The session must be cleared only after this; otherwise its changes would be dropped
            // from the saved data.
            SaveInternal(GetCareerInfo());
            SaveInternal(GetCareerAchievements()); 
            ClearSession(session);
            return true;
        }

        /// <summary>
        /// Done the session "from the scratch". Stop managing the session without saving it.
        /// </summary>
        public bool DeleteSession(CareerTrainingSession session)
        {
            if (!managedSessions.Contains(session))
            {
                return false;
            }

            ClearSession(session);
            return true;
        }

        public CareerMainLevelData FindCurrentMainLevel(out int mainLevelIndex)
        {
            var currentLevel = FindLevelByExperience(GetCurrentExperience(), out var currentSublevelIndex);
            mainLevelIndex = GetMainLevelIndex(currentSublevelIndex);
            if (currentLevel == null)
            {
                return null;
            }

            if (mainLevelIndex == -1 || mainLevelIndex > mainLevels.Count - 1)
            {
                return null;
            }

            return mainLevels[mainLevelIndex];
        }

        public async Task<bool> MandatoryDataInit(CancellationToken ct)
        {
            try
            {
                ct.ThrowIfCancellationRequested();
                // Each part is fetched from the server only when nothing is cached locally. A
                // cancellation between steps leaves the parts already loaded in place.
                if (GetCareerInfo() == null)
                {
                    await GetFreshCareerInfoAsync();
                }

                ct.ThrowIfCancellationRequested();
                IReadOnlyList<CareerLevelData> levels = GetCareerLevels();
                if (levels == null || levels.Count == 0)
                {
                    await GetFreshCareerLevelsAsync();
                }
                
                ct.ThrowIfCancellationRequested();
                List<CareerAchievementData> achievements = GetCareerAchievements();
                if (achievements == null || achievements.Count == 0)
                {
                    await GetFreshCareerAchievementsAsync();
                }

                return true;
            }
            catch (OperationCanceledException e)
            {
                Log.Info(e, "Mandatory data cannot be loaded, cause operation was canceled!");
                return false;
            }
            catch (Exception e)
            {
                Log.Error(e, "Mandatory data cannot be loaded, cause: {Cause}", e.Message);
                return false;
            }
        }

        public bool MandatoryDataReady => GetCareerInfo() != null && GetCareerLevels() != null;

        /// <summary>
        /// Returns cached <see cref="CareerInfoData"/> immediately. If you need fresh data use <see cref="GetFreshCareerInfoAsync"/>
        /// instead. Even <see cref="CacheSyncOne{T}"/> is handle from this <see cref="CareerManager"/> class, the underlying instance
        /// can be still used to None resource consuming data access. 
        /// </summary>
        /// <returns>Immediate <see cref="CareerInfoData"/> or null if Server respond code is not 2xx.</returns>
        public CareerInfoData GetCareerInfo()
        {
            // While a session is active, the in-memory value is read directly instead of through
            // the cache, so a refresh cannot change the data the session is based on. The deep
            // copy keeps session additions out of the cached instance.
            CareerInfoData source = IsSessionActive ? GetCareerInfoInternal() : CareerInfoCacheSync.Get();
            if (source == null)
            {
                return null;
            }
            // Session experience and FTP are added on every read and are never stored in the
            // cached instance.
            return TryIncludeSessionChanges(source.DeepCopy(), managedSessions);
        }

        /// <summary>
        /// Refresh and return fresh <see cref="CareerInfoData"/>. It has to make request at Server.
        /// </summary>
        /// <returns>Fresh <see cref="CareerInfoData"/> or null if Server respond code is not 2xx.</returns>
        public async Task<CareerInfoData> GetFreshCareerInfoAsync()
        {
            CareerInfoCacheSync.SetExpired();
            return await CareerInfoCacheSync.GetFreshAsync().ConfigureAwait(false);
        }

        /// <summary>
        /// Returns cached <see cref="CareerHistogramData"/> immediately. If you need fresh data use <see cref="GetFreshCareerHistogramAsync"/>
        /// instead. Even <see cref="CacheSyncOne{T}"/> is handle from this <see cref="CareerManager"/> class, the underlying instance
        /// can be still used to None resource consuming data access. 
        /// </summary>
        /// <returns>Immediate <see cref="CareerHistogramData"/> or null if Server respond code is not 2xx.</returns>
        public CareerHistogramData GetCareerHistogram()
        {
            return IsSessionActive ? GetCareerHistogramInternal() : CareerHistogramCacheSync.Get();
        }

        /// <summary>
        /// Refresh and return fresh <see cref="CareerHistogramData"/>. It has to make request at Server.
        /// </summary>
        /// <returns>Fresh <see cref="CareerHistogramData"/> or null if Server respond code is not 2xx.</returns>
        public async Task<CareerHistogramData> GetFreshCareerHistogramAsync()
        {
            CareerHistogramCacheSync.SetExpired();
            return await CareerHistogramCacheSync.GetFreshAsync().ConfigureAwait(false);
        }

        public int GetCurrentLevelPercentile()
        {
            CareerInfoData careerInfo = GetCareerInfo();
            CareerHistogramData histogram = GetCareerHistogram();
            if (careerInfo == null || histogram == null)
            {
                return -1;
            }

            return CalculateExperiencePercentile(careerInfo.ExperienceOverall, histogram.Percentiles);
        }

        public float[] GetCareerLevelsDistribution()
        {
            CareerHistogramData histogram = GetCareerHistogram();
            if (histogram == null || histogram.Levels == null || histogram.Levels.Count == 0)
            {
                return null;
            }

            // We should skip sizeable amount of insignificant levels where User 
            // will never see.
            int lengthLimit = histogram.Levels.FindLastIndex(b => b != 0) + 1;
            return histogram.Levels.Take(lengthLimit).Select(x => (float)x).ToArray();
        }

        /// <summary>
        /// Returns cached <see cref="CareerLevelData"/> immediately. If you need fresh data use <see cref="GetFreshCareerLevelsAsync"/>
        /// instead. Even <see cref="CacheSyncOne{T}"/> is handle from this <see cref="CareerManager"/> class, the underlying instance
        /// can be still used to None resource consuming data access. 
        /// </summary>
        /// <returns>Immediate <see cref="CareerLevelData"/>s or null if Server respond code is not 2xx.</returns>
        public IReadOnlyList<CareerLevelData> GetCareerLevels()
        {
            return GetCareerLevelsList();
        }

        /// <summary>
        /// Refresh and return fresh career levels. It has to make CDN requests.
        /// </summary>
        /// <returns>Fresh career levels or null if CDN respond code is not 2xx.</returns>
        public async Task<IReadOnlyList<CareerLevelData>> GetFreshCareerLevelsAsync()
        {
            CareerLevelsCacheSync.SetExpired();
            return await CareerLevelsCacheSync.GetFreshAsync();
        }

        public CareerLevelViewModel GetCurrentLevelViewModel()
        {
            var currentLevel = GetCurrentLevel(out int index);
            return ConvertToViewModel(currentLevel, index);
        }

        public CareerLevelViewModel GetLevelByExperienceViewModel(int experience)
        {
            var currentLevel = GetLevelByExperience(experience, out int index);
            return ConvertToViewModel(currentLevel, index);
        }

        public CareerLevelViewModel GetNextLevelViewModel()
        {
            var currentLevel = GetNextLevel(out int index);
            return ConvertToViewModel(currentLevel, index);
        }

        public CareerLevelViewModel GetNextLevelByExperienceViewModel(int experience)
        {
            var currentLevel = FindNextLevelByExperience(experience, out int index);
            return ConvertToViewModel(currentLevel, index);
        }

        public CareerLevelViewModel GetLeveViewModelByIndex(int index)
        {
            if (levels == null || index < 0 || index >= levels.Count)
            {
                return null;
            }

            var level = levels[index];
            return ConvertToViewModel(level, index);
        }

        private CareerLevelViewModel ConvertToViewModel(CareerLevelData level, int sublevelIndex)
        {
            if (level == null)
            {
                return null;
            }

            CareerMainLevelData mainLevel = null;
            var mainLevelIndex = GetMainLevelIndex(sublevelIndex);
            if (mainLevelIndex != -1 && mainLevels != null && mainLevelIndex < mainLevels.Count)
            {
                mainLevel = mainLevels[mainLevelIndex];
            }
            return new CareerLevelViewModel(level, sublevelIndex, mainLevel, mainLevelIndex);
        }


        /// <summary>
        /// All achievements from Career overview as a List, optionally with <paramref name="filter"/> applied.
        /// If fresh data are needed use <see cref="GetFreshCareerAchievementsAsync"/>
        /// and refresh caches before.
        /// </summary>
        /// <returns>All achievements or null if there are not yet any achievements cached.</returns>
        public List<CareerAchievementData> GetCareerAchievements(
            Func<CareerAchievementData, bool> filter = null)
        {
            var source = IsSessionActive ? GetCareerAchievementsInternal() : CareerAchievementsCacheSync.Get();
            if (source == null)
            {
                return null;
            }

            var sessionModified = TryIncludeSessionChanges(source.DeepCopy(), managedSessions);
            return filter == null ? sessionModified : sessionModified.Where(filter).ToList();
        }

        /// <summary>
        /// Gets previous achievement in a chain of achievements.
        /// </summary>
        /// <param name="achievement">Achievement with <c>Id</c> defined in <see cref="CareerAchievementData.PreviousAchievementId"/>.</param>
        /// <returns>Achievement instance or null when not found.</returns>
        public CareerAchievementData GetPreviousAchievement(CareerAchievementData achievement)
        {
            var achievements = GetCareerAchievements();
            if (achievements == null || achievement == null || achievement.PreviousAchievementId == null)
            {
                return null;
            }
            return achievements.Find(a => a.Id.Equals(achievement.PreviousAchievementId));
        }

        /// <summary>
        /// Gets the next achievement in a chain of achievements.
        /// </summary>
        /// <param name="achievement">Achievement with <c>Id</c> defined in the <see cref="CareerAchievementData.PreviousAchievementId"/>
        /// of the next achievement.</param>
        /// <returns>Achievement instance or null when not found.</returns>
        public CareerAchievementData GetNextAchievement(CareerAchievementData achievement)
        {
            var achievements = GetCareerAchievements();
            if (achievement == null || achievements == null)
            {
                return null;
            }

            return achievements.Find(a =>
                a.PreviousAchievementId != null && a.PreviousAchievementId.Equals(achievement.Id));
        }

        /// <summary>
        /// Refresh and return fresh Sub level career achievements. It is one request on server.
        /// </summary>
        /// <returns>Fresh List of <see cref="CareerAchievementData"/>.</returns>
        public async Task<IReadOnlyList<CareerAchievementData>> GetFreshCareerAchievementsAsync()
        {
            CareerAchievementsCacheSync.SetExpired();
            return await CareerAchievementsCacheSync.GetFreshAsync();
        }

        public IReadOnlyList<CareerMainLevelData> GetMainLevels()
        {
            return mainLevels;
        }

        public CareerLevelData GetCurrentLevel()
        {
            return FindLevelByExperience(GetCurrentExperience(), out _);
        }

        public CareerLevelData GetCurrentLevel(out int levelIndex)
        {
            return FindLevelByExperience(GetCurrentExperience(), out levelIndex);
        }

        public CareerLevelData GetCurrentLevel(out int mainLevelIndex, out int sublevelIndex)
        {
            return FindLevelByExperience(GetCurrentExperience(), out mainLevelIndex, out sublevelIndex);
        }

        public CareerLevelData GetLevelByExperience(int experience)
        {
            return FindLevelByExperience(experience, out _);
        }

        public CareerLevelData GetLevelByExperience(int experience, out int levelIndex)
        {
            return FindLevelByExperience(experience, out levelIndex);
        }

        public CareerLevelData GetLevelByExperience(int experience, out int mainLevelIndex, out int sublevelIndex)
        {
            return FindLevelByExperience(experience, out mainLevelIndex, out sublevelIndex);
        }

        public CareerMainLevelData GetCurrentMainLevel()
        {
            return FindCurrentMainLevel(out _);
        }

        public CareerMainLevelData GetCurrentMainLevel(out int mainLevelIndex)
        {
            return FindCurrentMainLevel(out mainLevelIndex);
        }

        public CareerLevelData GetNextLevel()
        {
            return FindNextLevelByExperience(GetCurrentExperience(), out _);
        }

        public CareerLevelData GetNextLevel(out int nextLevelIndex)
        {
            return FindNextLevelByExperience(GetCurrentExperience(), out nextLevelIndex);
        }

        public CareerLevelData GetNextLevelByExperience(int experience)
        {
            return FindNextLevelByExperience(experience, out _);
        }

        public CareerMainLevelData GetNextMainLevel()
        {
            var currentLevel = FindLevelByExperience(GetCurrentExperience(), out var currentSublevelIndex);
            if (currentLevel == null)
            {
                return null;
            }

            var mainLevelIndex = GetMainLevelIndex(currentSublevelIndex);
            // A mainLevelIndex of -1 passes this check and returns the first main level.
            if (mainLevelIndex >= mainLevels.Count - 1)
            {
                return null;
            }

            return mainLevels[mainLevelIndex + 1];
        }

        public CareerLevelCompletionData GetLevelHistory(string levelId)
        {
            // Main and sublevel ids are told apart only by whether the id contains "mainlevel".
            var isMainLevel = levelId.Contains("mainlevel");
            if (!isMainLevel)
            {
                return GetSublevelHistory(levelId);
            }

            return GetMainLevelHistory(levelId);
        }

        /// <summary>
        /// Update value in <b>Memory and Persistent cache only</b>. In case FtP is increased at the backend,
        /// the value is updated during next <see cref="GetCareerInfo"/>.
        /// </summary>
        /// <param name="ftp">Wished FtP</param>
        public void UpdateCareerFtp(int ftp)
        {
            Save(s => s.CareerFtp = ftp);
        }

        public void Save(Action<CareerInfoData> changeAction)
        {
            SaveIf(s =>
            {
                changeAction(s);
                return true;
            });
        }

        public void SaveIf(Func<CareerInfoData, bool> changeValuesFunc)
        {
            // Unlike usual read from cache and store action, we have to have
            // Career info, even is internal cached data are expired.
            var info = GetCareerInfoInternal() ?? new CareerInfoData();
            if (!changeValuesFunc(info))
            {
                return;
            }

            SaveInternal(info);
        }

        public void ClearCachedData()
        {
            infoInternal = null;
            levels = null;
            mainLevels = null;
            histogram = null;
            careerDao.RemoveAll();
            careerInfoRefreshDisabledOn.Clear();
            SetCacheExpired();
        }

        public void SetCacheExpired()
        {
            CareerLevelsCacheSync.SetExpired();
            CareerInfoCacheSync.SetExpired();
            CareerAchievementsCacheSync.SetExpired();
            CareerHistogramCacheSync.SetExpired();
        }

        public void AddExperience(int experienceToAdd)
        {
            Save(s =>
            {
                s.ExperienceOverall += experienceToAdd;
            });
        }

        public int CalculateExperiencePercentile(int experience, List<double> percentiles)
        {
            // Exactly 100 percentile values are required; any other count, a null list or negative
            // experience yields -1, which callers read as "unknown".
            if (percentiles == null || percentiles.Count != 100 || experience < 0)
            {
                return -1;
            }

            // Zero experience is always reported as percentile 0, whatever the histogram holds.
            if (experience == 0)
            {
                return 0;
            }

            // Counts the leading percentile values that are greater than or equal to the
            // experience and subtracts that count from 100, capped at 99. Example: if the first 30
            // values are at or above the experience, the result is 70. The result depends on the
            // order of the percentile list as the server sends it.
            return Math.Min(percentiles.Count - percentiles.TakeWhile(p => p >= experience).Count(), 99);
        }

        protected override void DoDisposeManaged()
        {
            managedSessions.ForEach(s => s.CareerLevelChanged -= OnCareerLevelChanged);
            managedSessions.Clear();
        }

        private void Init()
        {
            // Data must be loaded synchronous to avoid reading empty cache in GetCareerInfo etc.
            var careerInfo = careerDao.LoadCareerInfoData();
            if (careerInfo != null)
            {
                infoInternal = careerInfo;
            }

            var careerHistogram = careerDao.LoadCareerHistogram();
            if (careerHistogram != null)
            {
                histogram = careerHistogram;
            }

            var careerCareerLevelsTree = careerDao.LoadCareerLevelsTree();
            // Levels read from the DAO are parsed without being written back. A null tree still
            // sets empty lists, so the level and mapping fields are never left null after Init.
            ParseCareerLevelTree(careerCareerLevelsTree, false, out _);

            var careerAchievements = careerDao.LoadCareerAchievements();
            if (careerAchievements != null)
            {
               achievements = careerAchievements;
            }
        }

        private async Task<CareerInfoData> RefreshCareerInfo()
        {
            var resultData = await careerClient.GetUserStatus();
            if (Disposed)
            {
                return null;
            }
            var convertedData = CareerHelper.ConvertToModel(resultData);
            // A failed conversion is not saved, but the refreshed message is still published with
            // null.
            if (convertedData != null)
            {
                SaveInternal(convertedData);
            }
            messenger.PublishOnCurrentThread(new CareerInfoRefreshedMessage(convertedData));
            return convertedData;
        }

        private CareerInfoData GetCareerInfoInternal()
        {
            return infoInternal;
        }

        private async Task<List<CareerLevelData>> RefreshCareerLevels()
        {
            // Parse carreer levels tree from the response then save it to DAO as is.
            List<CareerMainLevelData> resultData =
                await new CareerLevelsCdnOperation(default).SendAsync(requestManager, QueueId.Cdn).ConfigureAwait(false);
            if (Disposed)
            {
                return null;
            }
            List<CareerLevelData> levelsList = null;
            if (resultData != null)
            {
                // The levels fields are replaced only when the CDN returned data; on failure the
                // previous levels are kept, while the cache receives null.
                ParseCareerLevelTree(resultData, true, out levelsList);
            }
            messenger.PublishOnCurrentThread(new CareerLevelsRefreshedMessage(levelsList));

            return levelsList;
        }

        private List<CareerLevelData> GetCareerLevelsInternal()
        {
            return levels;
        }

        private async Task<CareerHistogramData> RefreshCareerOverview()
        {
            var resultData = await careerClient.GetCareerOverview();
            if (Disposed)
            {
                return null;
            }

            var convertedData = CareerHelper.ConvertToModel(resultData);
            if (convertedData != null)
            {
                SaveInternal(convertedData);
            }
            messenger.PublishOnCurrentThread(new CareerHistogramRefreshedMessage(convertedData));
            return convertedData;
        }

        private CareerHistogramData GetCareerHistogramInternal()
        {
            return histogram;
        }

        private async Task<List<CareerAchievementData>> RefreshCareerAchievements()
        {
            AchievementContractData[] data = null;
            try
            {
                data = await achievementClient.GetUserAchievementsAsync();
            }
            catch (Exception ex)
            {
                Log.Info("API request to get achievements from BFF failed.", ex);
            }

            // A failed request leaves data null, so null reaches the cache and the stored
            // achievements stay unchanged.
            var resultData = data?.Select(a => CareerHelper.ToModel(a)).ToList();
            if (Disposed)
            {
                return null;
            }
            if (resultData != null)
            {                
                SaveInternal(resultData);
            }
            messenger.PublishOnCurrentThread(new CareerAchievementsRefreshedMessage());            
            return resultData;
        }

        private List<CareerAchievementData> GetCareerAchievementsInternal()
        {
            return achievements;
        }

        private int GetCurrentExperience()
        {
            var info = GetCareerInfo();
            if (info == null)
            {
                return -1;
            }

            return info.ExperienceOverall;
        }

        private CareerLevelData FindLevelByExperience(int experience, out int mainLevelIndex, out int sublevelIndex)
        {
            var currentLevel = FindLevelByExperience(experience, out int currentSublevelIndex);
            mainLevelIndex = GetMainLevelIndex(currentSublevelIndex);
            var localMainLevels = mainLevels;
            if (mainLevelIndex == -1 || mainLevelIndex > localMainLevels.Count - 1)
            {
                sublevelIndex = -1;
                return null;
            }

            var mainLevel = localMainLevels[mainLevelIndex];
            // Converts the flat index into a position inside the main level's own sublevel list.
            sublevelIndex = mainLevel.Sublevels.IndexOf(currentLevel);
            return currentLevel;
        }

        private CareerLevelData FindLevelByExperience(int experience, out int index)
        {
            var localLevels = GetCareerLevelsList();
            index = SearchTheLevels(localLevels, experience);
            if (index == -1 || index > localLevels.Count - 1)
            {
                return null;
            }

            return localLevels[index];
        }

        private CareerLevelData FindNextLevelByExperience(int experience, out int nextLevelIndex)
        {
            var localLevels = GetCareerLevelsList();
            var currentLevelIndex = SearchTheLevels(localLevels, experience);
            if (currentLevelIndex == -1 || currentLevelIndex >= localLevels.Count - 1)
            {
                nextLevelIndex = -1;
                return null;
            }

            nextLevelIndex = currentLevelIndex + 1;
            return localLevels[nextLevelIndex];
        }

        private List<CareerLevelData> GetCareerLevelsList()
        {
            return IsSessionActive ? GetCareerLevelsInternal() : CareerLevelsCacheSync.Get();
        }

        private int GetMainLevelIndex(int sublevelIndex)
        {
            // -1 is the "not found" marker passed on from the level searches, and indices past the
            // mapping also map to -1.
            if (sublevelIndex == -1 || sublevelIndex > mainLevelSublevelsMapping.Count - 1)
            {
                return -1;
            }

            return mainLevelSublevelsMapping[sublevelIndex];
        }

        private void ParseCareerLevelTree(List<CareerMainLevelData> careerLevelsTree, bool saveToDao,
            out List<CareerLevelData> levelsList)
        {
            levelsList = new List<CareerLevelData>();
            var levelsMapping = new List<int>();
            if (careerLevelsTree == null)
            {
                return;
            }

            // Iterate all main levels.
            for (var mainLevelCounter = 0; mainLevelCounter < careerLevelsTree.Count; mainLevelCounter++)
            {
                var mainLevel = careerLevelsTree[mainLevelCounter];
                // Flattern all levels from the career tree to one list so we can use
                // BinarySeach to select AND iTerate the levels as is in Server response. 
                levelsList.AddRange(mainLevel.Sublevels);
                // Save mapping where item in the flatten list is in the main level
                // Order is iterated in accordance with main and sub levels
                levelsMapping.AddRange(Enumerable.Repeat(mainLevelCounter, mainLevel.Sublevels.Count));
            }

            SaveInternal(levelsList, careerLevelsTree, levelsMapping, saveToDao);
        }

        private CareerLevelCompletionData GetSublevelHistory(string levelId)
        {
            var careerInfo = GetCareerInfo();
            var levels = GetCareerLevelsList();
            if (careerInfo == null || levels == null)
            {
                return null;
            }

            var completion = GetCareerLevelCompletionData(careerInfo, levelId);
            if (completion == null)
            {
                return null;
            }

            FindLevelById(levelId, levels, out var levelIndex);
            var previousLevel = ListUtils.GetPrevious(levels, levelIndex);
            // Duration is set only when the previous level's reach time is in the history;
            // otherwise it keeps its default.
            if (previousLevel != null && careerInfo.History.TryGetValue(previousLevel.Id, out var levelStart))
            {
                completion.Duration = completion.ReachedAt - levelStart;
            }

            return completion;
        }

        private CareerLevelCompletionData GetMainLevelHistory(string levelId)
        {
            var careerInfo = GetCareerInfo();
            if (careerInfo == null || mainLevels == null)
            {
                return null;
            }

            var mainLevel = FindLevelById(levelId, mainLevels, out var levelIndex);
            if (mainLevel == null)
            {
                return null;
            }

            // A main level's history is the reach time of its first sublevel. Its duration is
            // measured from the first sublevel of the previous main level.
            var completion = GetCareerLevelCompletionData(careerInfo, mainLevel.Sublevels[0].Id);
            if (completion == null)
            {
                return null;
            }

            var previousLevel = ListUtils.GetPrevious(mainLevels, levelIndex);
            if (previousLevel != null && careerInfo.History.TryGetValue(previousLevel.Sublevels[0].Id, out var levelStart))
            {
                completion.Duration = completion.ReachedAt - levelStart;
            }

            return completion;
        }

        private void ClearSession(CareerTrainingSession session)
        {
            session.CareerLevelChanged -= OnCareerLevelChanged;
            session.AchievementCompleted -= OnAchievementCompleted;
            managedSessions.Remove(session);
            if (!IsSessionActive)
            {
                // After the last session ends, refreshes are held back for the long window so that
                // server data which may not yet include the ride cannot overwrite the data just
                // saved.
                SetCacheExpirationAt(DateTime.UtcNow.Add(CacheRefreshDisabledLong));
            }
        }

        private static T FindLevelById<T>(string levelId, List<T> list, out int index) where T : CareerLevelBase
        {
            index = -1;
            if (list == null)
            {
                return default;
            }

            index = list.FindIndex(level => level.Id.Equals(levelId, StringComparison.OrdinalIgnoreCase));
            if (index == -1 || index > list.Count - 1)
            {
                return default;
            }

            return list[index];
        }

        private static CareerLevelCompletionData GetCareerLevelCompletionData(CareerInfoData info, string levelId)
        {
            if (!info.History.TryGetValue(levelId, out var reachedAt))
            {
                return null;
            }

            var history = new CareerLevelCompletionData
            {
                LevelId = levelId,
                ReachedAt = reachedAt
            };
            return history;
        }

        /// <summary>
        /// Use binary seach which has log2(n) complexity to find right career level 
        /// instead of iterating all careerLevels every time and find a match.
        /// </summary>
        private static int SearchTheLevels(List<CareerLevelData> careerLevels, int experience)
        {
            if (careerLevels == null || experience < 0)
            {
                return -1;
            }

            var dummyLevel = new CareerLevelData { Experience = experience };
            var index = careerLevels.BinarySearch(dummyLevel, new CareerLevelComparer());

            // Experience doesn't exist in career levels => next level is target.
            if (index < 0)
            {
                // BinarySearch returns the complement of the first larger element's index when
                // there is no exact match, so ~index - 1 is the last level whose Experience is
                // below the value. Example: level thresholds 0, 100, 250 and experience 180 give
                // ~index 2, so index 1 (the 100 level) is returned. Experience below the first
                // threshold is clamped to level 0.
                return Math.Max(~index - 1, 0);
            }

            // Exact match of target experience which equals to index.
            return index;
        }

        private static CareerInfoData TryIncludeSessionChanges(CareerInfoData source,
            HashSet<CareerTrainingSession> sessions)
        {
            if (source == null)
            {
                return null;
            }

            // A development experience coefficient, when it is not NaN, overrides the server value
            // on every read, even when no session is active.
            var exCoef = AppConfig.Development.ExperienceCoefficient;
            if (!double.IsNaN(exCoef))
            {
                source.ExperienceCoefficient = exCoef;
            }

            if (sessions.IsNullOrEmpty())
            {
                return source;
            }

            // Note: TargetFTP of all Career session must added to FTP on Server while saving.
            // Otherwise the FTP will be invalid in the next session estimation.
            var additionalExperience = sessions.Sum(s => s.Experience);
            source.ExperienceOverall += CareerHelper.RoundExperience(additionalExperience);
            // FTP only goes up here: the highest session estimate replaces the stored value only
            // when it is larger.
            source.CareerFtp = Math.Max(source.CareerFtp, (int)sessions.Max(s => s.EstimatedFtp));
            return source;
        }

        public static List<CareerAchievementData> TryIncludeSessionChanges(
            List<CareerAchievementData> achievementsSource,
            HashSet<CareerTrainingSession> sessions)
        {
            if (sessions.IsNullOrEmpty() || achievementsSource == null)
            {
                return achievementsSource;
            }

            // Compute additional achievement progress and Achievement unlock
            foreach (var achievement in achievementsSource.Where(a => !a.IsCompleted()))
            {
                // Holds one entry per session, with null for a session that did not complete this
                // achievement. The query is lazy, so it is evaluated again each time it is
                // enumerated below.
                var achievementChanges = sessions.Select(s => s.CompletedAchievements.FirstOrDefault(a => a.Id.Equals(achievement.Id)));
                achievementChanges.ForEach(a =>
                {
                    if (a != null)
                    {
                        // When several sessions completed the same achievement, the earliest
                        // unlock time wins.
                        if (achievement.UnlockedAt == DateTime.MinValue ||
                            a.UnlockedAt < achievement.UnlockedAt)
                        {
                            achievement.UnlockedAt = a.UnlockedAt;
                        }
                    }
                });
                // Take goals of the Achievement from the session which completed it
                if (achievement.IsCompleted())
                {
                    // Uses the goals progress of the session whose unlock time was kept above, so
                    // progress and unlock time come from the same session.
                    achievement.GoalsProgress = achievementChanges.Where(a => a != null && a.UnlockedAt == achievement.UnlockedAt).First()
                        .GoalsProgress;
                }

                if (!achievement.GoalsProgress.IsNullOrEmpty())
                {
                    foreach (var goal in achievement.GoalsProgress)
                    {
                        var originalGoalValue = goal.Value;
                        var updatedAt = DateTime.MinValue;
                        // Adds up the increments for this goal across all sessions and tracks the
                        // earliest start time among the sessions that touched it, so the start
                        // time is taken from the first contributing ride.
                        var additionalExperience = sessions.Sum(s =>
                        {
                            if (s.GoalsIncrements.IsNullOrEmpty())
                            {
                                return 0;
                            }
                            var goalAvailable = s.GoalsIncrements.TryGetValue(goal.Id.ToAchievementGoalName(), out var sessionGoal);
                            if (goalAvailable)
                            {
                                updatedAt = updatedAt == DateTime.MinValue || updatedAt > s.StartTimeUtc
                                                ? s.StartTimeUtc : updatedAt;
                            }
                            return goalAvailable ? sessionGoal.Value : 0;
                        });
                        if (!achievement.IsCompleted())
                        {
                            goal.Value += additionalExperience;
                            // An achievement counts as started only when the summed increments
                            // actually raised the goal value.
                            if (!achievement.IsStarted() && goal.Value > originalGoalValue)
                            {
                                achievement.StartedAt = updatedAt;
                            }
                        }
                        else if (!achievement.IsStarted() || updatedAt != DateTime.MinValue && updatedAt < achievement.StartedAt)
                        {
                            achievement.StartedAt = updatedAt;
                        }
                    }
                }
            }

            return achievementsSource;
        }

        private void SetCacheExpirationAt(DateTime expiration)
        {
            CareerInfoCacheSync.SetExpiration(expiration);
            CareerAchievementsCacheSync.SetExpiration(expiration);
            // Levels and Histogram are times larger than other expiration times =>
            // It's better to shorten the periods till next refresh.
            if (CareerLevelsCacheSync.GetExpiration() < expiration)
            {
                CareerLevelsCacheSync.SetExpiration(expiration);
            }

            if (CareerHistogramCacheSync.GetExpiration() < expiration)
            {
                CareerHistogramCacheSync.SetExpiration(expiration);
            }
        }

        private void CheckCareerInfoRefreshBlockers()
        {
            // Expired blockers are purged only here, when an upload message arrives; until then
            // they still count toward the empty-map check.
            careerInfoRefreshDisabledOn.Where(b => DateTime.UtcNow > b.Value).ToArray()
                .ForEach(b => careerInfoRefreshDisabledOn.Remove(b.Key));
        }

        private void SaveInternal(CareerInfoData info)
        {
            // Update memory cache and DAO anyway.
            careerDao.Save(info);
            infoInternal = info;
        }

        private void SaveInternal(List<CareerLevelData> levelsList, List<CareerMainLevelData> careerLevelsTree,
            List<int> levelsMapping, bool saveToDao)
        {
            // The flat list, the mapping and the tree are assigned together so that indices from
            // one always match the others.
            levels = levelsList;
            mainLevelSublevelsMapping = levelsMapping;
            mainLevels = careerLevelsTree;
            if (saveToDao)
            {
                careerDao.Save(careerLevelsTree);
            }
        }

        private void SaveInternal(CareerHistogramData careerHistogram)
        {
            careerDao.Save(careerHistogram);
            histogram = careerHistogram;
        }

        private void SaveInternal(List<CareerAchievementData> freshAchievements)
        {
            careerDao.Save(freshAchievements);
            achievements = freshAchievements;
        }

        private void UpdateCareerHistory(CareerLevelBase reachedLevel)
        {
            if (reachedLevel == null)
            {
                return;
            }

            var careerInfo = GetCareerInfoInternal();
            if (careerInfo == null)
            {
                return;
            }

            // Update DAO as well so changes are persisted
            careerInfo.History ??= new SortedDictionary<string, DateTime>();
            careerInfo.History[reachedLevel.Id] = DateTime.UtcNow;
            SaveInternal(careerInfo);
        }

        private void OnCareerLevelChanged(object sender, CareerLevelChange e)
        {
            UpdateCareerHistory(e.NewLevel);
            messenger.PublishOnCurrentThread(new CareerLevelChangedMessage(ownerFirebaseUid, e));
        }

        /// <summary>
        /// Returns level progress expressed as a normalized value in range from 0 (no progress) to 1 (level reached).
        /// </summary>
        public float GetCurrentProgress()
        {
            var experience = GetCurrentExperience();
            // -1 means no career info is available; it is kept apart from real progress, which is
            // 0 to 1.
            if (experience == -1)
            {
                return -1f;
            }

            var current = GetCurrentLevel();
            if (current == null)
            {
                return -1f;
            }

            var next = GetNextLevel();
            if (next == null)
            {
                // At the last level there is no next threshold, so progress is reported as 0.
                return 0f;
            }

            return VTMath.InverseLerp(current.Experience, next.Experience, experience);
        }

        private void OnAchievementCompleted(object sender, CareerAchievementData completedAchievement)
        {
            Log.Info("Achievement {AchievementId} has been completed!", completedAchievement.Id);
            messenger.PublishOnCurrentThread(new CareerAchievementCompletedMessage(completedAchievement));
        }

        void IHandle<ActivityUploadStatusMessage>.Handle(ActivityUploadStatusMessage message)
        {
            // Messages without a local activity id are ignored, because that id is the blocker
            // key.
            if (message == null || message.ActivityLocalId == default)
            {
                return;
            }
            CheckCareerInfoRefreshBlockers();
            switch (message.State)
            {
                case ActivityUploadState.Uploading:
                    var expirationTime = DateTime.UtcNow.Add(CacheRefreshDisabledLong);
                    // The key is the activity's local id; a repeated Uploading message for the
                    // same activity extends its window instead of adding a second blocker.
                    careerInfoRefreshDisabledOn[message.ActivityLocalId] = expirationTime;
                    if (!IsSessionActive)
                    {
                        SetCacheExpirationAt(expirationTime);
                    }
                    break;
                // An Uploaded activity keeps its blocker until its expiry time has passed, which
                // gives the server time to include the ride. Failed and skipped uploads release
                // their blocker at once.
                case ActivityUploadState.Failed or ActivityUploadState.Uploaded or ActivityUploadState.UploadSkipped:
                    if (message.State != ActivityUploadState.Uploaded)
                    {
                        careerInfoRefreshDisabledOn.Remove(message.ActivityLocalId);
                    }
                    // The short expiry is applied only when no upload blockers remain and no
                    // session is active.
                    if (careerInfoRefreshDisabledOn.Count == 0 && !IsSessionActive)
                    {
                        SetCacheExpirationAt(DateTime.UtcNow.Add(CacheRefreshDisabledShort));
                    }
                    break;
            }
        }

        async Task IRefreshable.RefreshAsync()
        {
            await careerScheduler.RunIfScheduled(CancellationToken.None);
        }

        private async Task<ScheduledActionResult> TryRefreshCareerCaches(CancellationToken _)
        {
            var refreshes = new List<Task<bool>>()
            {
                TryRefreshCache(CareerInfoCacheSync),
                TryRefreshCache(CareerAchievementsCacheSync),
            };
            // Info and achievements are refreshed in parallel; each task reports failure as false
            // instead of throwing.
            await Task.WhenAll(refreshes);
            foreach (var refresh in refreshes)
            {
                if (!refresh.Result)
                {
                    // When any refresh fails, the whole pass is retried after
                    // RefreshRepeatSeconds.
                    return ScheduledActionResultFactory.FailedWithCustomSchedule(RefreshRepeatSeconds);
                }
            }

            return ScheduledActionResultFactory.Successful;
        }

        private async Task<bool> TryRefreshCache<T>(CacheSyncOne<T> cache)
        {
            // No refresh happens during an active session, and that case counts as success so the
            // scheduler does not retry.
            if (!cache.IsExpired() || IsSessionActive)
            {
                return true;
            }
            try
            {
                await cache.GetFreshAsync();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public void Handle(WeeklyGoalClaimedMessage message)
        {
            CareerInfoCacheSync.SetExpired();
        }

        void IHandle<ActivityCreatedMessage>.Handle(ActivityCreatedMessage message)
        {
            DelayedCareerInfoRefresh(ActivityCreatedRefreshDelay).AsyncCall();
        }

        private async Task DelayedCareerInfoRefresh(TimeSpan delay)
        {
            // The server needs time before the new activity shows up in career info, so the
            // refresh waits first. It is skipped if the manager was disposed during the wait.
            await Task.Delay(delay);
            if (!Disposed)
            {
                await GetFreshCareerInfoAsync();
            }
        }

        public async Task<List<AchievementCountry>> LoadUserVisitedCountriesAsync()
        {
            var countries =
                await achievementClient.GetUserAchievementsCountryProgressAsync();
            return countries?.Items?.Select(i => new AchievementCountry(i.CountryCode, i.Done)).ToList() ?? new List<AchievementCountry>();
        }
    }
}
