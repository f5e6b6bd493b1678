/*
 * Loads the user's data store once from the backend client, keeps the deserialized copy in memory
 * and serves user settings from it. MandatoryDataInit must succeed before anything else works.
 * Until MandatoryDataReady is true, updates are skipped and reads fall back to default settings.
 * Each update runs the caller's modification twice: once on a blank object that becomes the upload
 * payload, and once on the cached copy, so local reads see the change without a reload.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using SoldeTia.Bff.Client;
using NLog;
using Sydenor.Backend.DataStore.Model;
using Sydenor.Backend.User.Settings;
using PeldaRia.Logging;
using Sydenor.PeldaRia.ThirdParty.SystemTextJson;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Sydenor.Backend.DataStore
{
    public class DataStoreManager : IUserMandatoryDataLoader, IDataStoreManager
    {
        private static readonly ILogger Log = SydenorLogger.GetLogger();

        private readonly IBffUserClient bffUserClient;
        private readonly JsonSerializerOptions serializerOptions;
        private DataStoreData dataStoreData;

        public DataStoreManager(IBffUserClient bffUserClient)
        {
            this.bffUserClient = bffUserClient;
            // Null properties are left out of serialized JSON, so an upload built from a blank
            // DataStoreData carries only the fields a modification set.
            serializerOptions = JsonUtils.MakeCopy(o => { o.DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull; });
        }

        public bool MandatoryDataReady { get; private set; }

        public event Action OnInitialized;

        /// <summary>
        /// Any exception, including cancellation, is logged and returns false. MandatoryDataReady
        /// drops to false even if an earlier call succeeded, and OnInitialized is raised only on
        /// success.
        /// </summary>
        public async Task<bool> MandatoryDataInit(CancellationToken ct)
        {
            try
            {
                var response = await bffUserClient.GetUserDataStoreAsync(ct);
                dataStoreData = response.ToObject<DataStoreData>();

                Log.Info("Data Store Manager initialized.");
                MandatoryDataReady = true;
                OnInitialized?.Invoke();
            }
            catch (Exception e)
            {
                Log.Warn(e, "Failed to load user data store: {Message}, uses default", e.Message);
                MandatoryDataReady = false;
            }

            return MandatoryDataReady;
        }

        public async Task UpdateDataStoreAsync(
            Action<DataStoreData> dataModification,
            CancellationToken cancellationToken = default
        )
        {
            if (!MandatoryDataReady)
            {
                Log.Warn("Data Store Manager is not initialized. Skipping the data modification");
                return;
            }

            // The blank object gets the same change as the cache, so only what the modification
            // sets reaches the upload.
            var dataStoreDataCloned = new DataStoreData();
            dataModification(dataStoreDataCloned);
            dataModification(dataStoreData);

            await bffUserClient.UpdateUserDataStoreAsync(JsonUtils.ToJSON(dataStoreDataCloned, serializerOptions),
                cancellationToken);
        }

        public UserSettingsDataRemote GetUserSettings()
        {
            // Before init, or when no settings are stored, a default UserSettingsDataRemote is
            // passed to the constructor instead.
            return new UserSettingsDataRemote(GetDataStore()?.UserSettings ?? new UserSettingsDataRemote());
        }

        private DataStoreData GetDataStore()
        {
            if (!MandatoryDataReady)
            {
                Log.Warn("Data Store Manager is not initialized. ");
                return null;
            }

            return dataStoreData;
        }
    }
}
