/*
 * Keeps the personal records in a cache filled through the backend client, checks finished
 * activities against them and reports new bests. Every path works on one cache entry under the key
 * "all_personal_records". DataInit forces a refresh of it, GetPersonalRecordsAsync reads it, and
 * AnalyzeActivityForRecords reads it synchronously, updates beaten entries in place and writes the
 * array back. A successful upload schedules a re-read five seconds later. Each record type is
 * checked by the analyzer registered for it, and results go to the caller and to the event
 * aggregator.
 */
using SoldeTia.Bff.Client;
using SoldeTia.Bff.Model.Response;
using Caliburn.Micro;
using NLog;
using Sydenor.Backend.Activity;
using Sydenor.Backend.Activity.Model;
using Sydenor.Backend.Activity.Upload;
using Sydenor.Backend.Auth.AuthService;
using Sydenor.Backend.Cache;
using Sydenor.Backend.Cache.Model;
using Sydenor.Backend.PersonalRecords.Analyzers;
using Sydenor.Backend.PersonalRecords.Cache;
using Sydenor.Backend.PersonalRecords.Model;
using Sydenor.Backend.PersonalRecords.Model.DataContainer;
using Sydenor.Backend.Training.Riders;
using Sydenor.Backend.User;
using Sydenor.Backend.Utils.DateTimeHelper;
using PeldaRia.Logging;
using PeldaRia.Utils;
using PeldaRia.Utils.Threading;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Sydenor.Backend.PersonalRecords
{
    public class PersonalRecordsManager : EventAggregatorSubscriber, IPersonalRecordsManager, IUserDataLoader,
        IHandle<ActivityUploadStatusMessage>
    {
        private const string PersonalRecordsCacheName = "personal_records_cache";

        private static readonly ILogger Log = SydenorLogger.GetLogger();

        /// <summary>
        /// One hour default lifetime and, below, 15 minute item validity, both only handed to the
        /// cache builder as defaults.
        /// </summary>
        private static readonly TimeSpan PersonalRecordsSetupLifeTime = TimeSpan.FromHours(1);

        private static readonly TimeSpan PersonalRecordsSetupValidityTime = TimeSpan.FromMinutes(15);

        private readonly ISydenorCache<PersonalRecordData[]> personalRecordsCache;

        private readonly Dictionary<PersonalRecordType, PersonalRecordAnalyzer> recordAnalyzers;

        public bool WaitForDataInit => false;

        public PersonalRecordsManager(IBffPersonalRecordsClient bffClient,
            IOAuthTokenProvider oAuthTokenProvider,
            ICurrentDateTimeProvider currentDateTimeProvider,
            IEventAggregator messenger,
            ISydenorCacheBuilderFactory cacheBuilderFactory) : base(messenger, true)
        {
            if (oAuthTokenProvider == null) throw new ArgumentNullException(nameof(oAuthTokenProvider));
            if (cacheBuilderFactory == null) throw new ArgumentNullException(nameof(cacheBuilderFactory));

            // Cache misses are served by a PersonalRecordsCacheItemProvider built from the client
            // and clock; the builder also drops size limits and cleans up and invalidates stored
            // data on start.
            personalRecordsCache = cacheBuilderFactory
                .GetStringCacheBuilder(PersonalRecordsCacheName,
                    setup => new PersonalRecordsCacheItemProvider(bffClient, currentDateTimeProvider, setup))
                .WithFirebaseUid(oAuthTokenProvider.FirebaseUid)
                .WithDefaultLifeTime(PersonalRecordsSetupLifeTime)
                .WithDefaultItemTimeValidity(PersonalRecordsSetupValidityTime)
                .WithoutSizeLimitation()
                .WithCleanUpOnStart()
                .WithInvalidateDataOnStartUp()
                .Build();

            // The table must exist before RegisterAnalyzers fills it; Dictionary.Add throws if a
            // type were registered twice.
            recordAnalyzers = new Dictionary<PersonalRecordType, PersonalRecordAnalyzer>();
            RegisterAnalyzers();
        }

        public Task DataInit(CancellationToken ct)
        {
            // Asks the cache for a forced refresh of the shared entry at user data load.
            return personalRecordsCache.GetForceRefreshAsync("all_personal_records", CancellationToken.None);
        }

        private async Task DelayedRefresh(TimeSpan delay)
        {
            await Task.Delay(delay);

            // The manager may have been disposed during the wait; then no reload is started.
            if (Disposed) return;

            // The returned list is unused; the call only makes the cache load the entry.
            GetPersonalRecordsAsync()
                .AsyncCall();
        }

        private async Task UpdateRecords(IReadOnlyList<PersonalRecordData> updatedData, CancellationToken ct = default)
        {
            // Replaces the shared entry with the full array, not just the changed records.
            await personalRecordsCache.AddOrUpdateAsync("all_personal_records",
                updatedData.ToArray(), ct);
        }

        private static PersonalRecordItem CreateRecordItem(PersonalRecordData data)
        {
            try
            {
                // An entry with no achieved value yields null without an exception; unknown types
                // or periods throw in the constructor and are logged and turned into null too.
                return data.Record != null
                    ? new PersonalRecordItem(data)
                    : null;
            }
            catch (ArgumentException ex)
            {
                Log.Warn(ex, "Personal record couln't be parsed: {Message}", ex.Message);
                return null;
            }
        }

        public async Task<List<PersonalRecordItem>> GetPersonalRecordsAsync()
        {
            PersonalRecordData[] records =
                await personalRecordsCache.GetAsync("all_personal_records", CancellationToken.None);
            // Entries without a record or failing to parse are dropped, so the list can be shorter
            // than the cached array.
            return records
                .Select(CreateRecordItem)
                .Where(x => x != null)
                .ToList();
        }

        public List<PersonalRecordItem> AnalyzeActivityForRecords(ITrainingActivity data, IRealRider realRider)
        {
            List<PersonalRecordData> newRecords = new List<PersonalRecordData>();
            // With no cached records an empty result is still published for this activity and an
            // empty list returned.
            PersonalRecordData[] records = personalRecordsCache.Get("all_personal_records");
            if (records == null)
            {
                messenger?.PublishOnCurrentThread(new PersonalRecordsAnalyzedMessage(data.LocalId, Array.Empty<PersonalRecordItem>()));
                return new List<PersonalRecordItem>();
            }

            foreach (PersonalRecordData record in records)
            {
                // An unknown root id makes Parse throw; such an entry is logged and skipped.
                PersonalRecordType recordType;
                try
                {
                    recordType = PersonalRecordTypeExtension.Parse(record.RootId);
                }
                catch (ArgumentException ex)
                {
                    Log.Warn(ex, "Personal record {RootId} (id:{PersonalRecordId}) couln't be parsed", record.RootId, record.Id);
                    continue;
                }

                // Every type Parse can return is registered in RegisterAnalyzers, so this branch
                // only guards against a missing registration.
                if (!recordAnalyzers.TryGetValue(recordType, out PersonalRecordAnalyzer analyzer))
                {
                    Log.Warn("Analyzer for personal record {RootId} (id:{PersonalRecordId}) is not implemented", record.RootId, record.Id);
                    continue;
                }

                // A null result leaves the entry as it is; otherwise the new achievement replaces
                // Record on the entry in the array just read, so the write below carries it.
                AchievedPersonalRecordData achievedRecord = analyzer.AnalyzeAndCompare(data, realRider, record);
                if (achievedRecord == null)
                {
                    continue;
                }

                record.Record = achievedRecord;
                newRecords.Add(record);
            }

            if (newRecords.Count > 0)
            {
                // Not awaited, so results are returned and published before the cache write
                // finishes.
                UpdateRecords(records).AsyncCall();
            }

            List<PersonalRecordItem> filteredRecords = new List<PersonalRecordItem>();
            // Sorting and deduplication run on the achieved records only; entries then failing
            // item construction are logged and left out.
            foreach (PersonalRecordData item in SortAndRemoveDuplicities(newRecords))
            {
                try
                {
                    filteredRecords.Add(new PersonalRecordItem(item));
                }
                catch (ArgumentException ex)
                {
                    Log.Warn(ex, "Personal record couln't be parsed: {Message}", ex.Message);
                    continue;
                }
            }

            if (Log.IsInfoEnabled)
            {
                Log.Info("Achieved {AchievedCount} personal records: {Records}", newRecords.Count,
                    newRecords.Select(x => new { x.RootName, x.Record.Value, x.Unit }));
                Log.Info("Showing {OutputCount} filtered results: {Results}", filteredRecords.Count,
                    filteredRecords.Select(x => x.RootName));
            }

            // Published synchronously on the calling thread, with the same list the caller
            // receives.
            messenger?.PublishOnCurrentThread(new PersonalRecordsAnalyzedMessage(data.LocalId, filteredRecords));

            return filteredRecords;
        }

        // records are ordered by priority; when the same record type was achieved for several
        // periods in one workout, only the one with the lowest time range value is kept
        // (the all time period is -1 days)
        private static List<PersonalRecordData> SortAndRemoveDuplicities(List<PersonalRecordData> list)
        {
            // Descending by Priority, e.g. priorities 1, 3, 2 become 3, 2, 1.
            list.Sort((l, r) => r.Priority.CompareTo(l.Priority));

            List<PersonalRecordData> recordsToRemove = new List<PersonalRecordData>();

            // Groups by RootId, not Id, so entries of one type for different periods fall into one
            // group.
            foreach (IGrouping<string, PersonalRecordData> recordsForType in list.GroupBy(x => x.RootId)
                         .Where(x => x.Count() > 1))
            {
                List<PersonalRecordData> duplicates = recordsForType.ToList();
                // Example: one type achieved for all time (-1) and 30 days sorts to -1 then 30, so
                // the 30 day entry goes to the removal list.
                duplicates.Sort((l, r) => l.TimeRangeDays.CompareTo(r.TimeRangeDays));
                // keep the record with the lowest time range value
                duplicates.Skip(1).ForEach(x => recordsToRemove.Add(x));
            }

            // Contains compares references, and RemoveAll keeps the priority order of what
            // remains.
            list.RemoveAll(x => recordsToRemove.Contains(x));

            return list;
        }

        /// <summary>
        /// Peak power uses one analyzer class with three window lengths.
        /// </summary>
        private void RegisterAnalyzers()
        {
            recordAnalyzers.Add(PersonalRecordType.LongestRide, new PersonalRecordLongestRideAnalyzer());
            recordAnalyzers.Add(PersonalRecordType.BiggestClimb, new PersonalRecordBiggestClimbAnalyzer());
            recordAnalyzers.Add(PersonalRecordType.MostEnergy, new PersonalRecordMostEnergyAnalyzer());
            recordAnalyzers.Add(PersonalRecordType.NewFtp, new PersonalRecordNewFtpAnalyzer());
            recordAnalyzers.Add(PersonalRecordType.PeakPower1Min, new PersonalRecordPeakPowerAnalyzer(TimeSpan.FromMinutes(1)));
            recordAnalyzers.Add(PersonalRecordType.PeakPower5Min, new PersonalRecordPeakPowerAnalyzer(TimeSpan.FromMinutes(5)));
            recordAnalyzers.Add(PersonalRecordType.PeakPower20Min, new PersonalRecordPeakPowerAnalyzer(TimeSpan.FromMinutes(20)));
        }

        void IHandle<ActivityUploadStatusMessage>.Handle(ActivityUploadStatusMessage message)
        {
            // Only the Uploaded state leads to a reload; the handler returns at once while
            // DelayedRefresh waits five seconds.
            if (message.State != ActivityUploadState.Uploaded)
            {
                return;
            }

            DelayedRefresh(TimeSpan.FromSeconds(5)).AsyncCall();
        }
    }
}
