/*
 * Prepares the avatar subsystem by loading the part catalogue, presets and per-gender default
 * presets, choosing the asset bundle base URL, and passing all of it to the asset instance manager
 * before starting prefab downloads. Init runs its steps strictly in sequence: unload bundles, read
 * parts, read presets, resolve default presets per gender, set the URL, initialise the asset
 * manager, clear its cache if the URL changed, initialise instances, read the current user's
 * setup, then start downloads. Each step records a named interval on one duration metric scope.
 * Any failure or cancellation is logged and becomes a false result, which MandatoryDataInit stores
 * in MandatoryDataReady.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using NLog;
using Sydenor.Backend.AR.Avatar;
using Sydenor.Backend.Avatar.Model;
using Sydenor.Backend.Common.Cancellation;
using Sydenor.Backend.Logging.Metrics;
using Sydenor.Backend.Settings;
using Sydenor.Backend.Training.GhostRiders;
using Sydenor.Backend.Training.Riders;
using PeldaRia.Logging;
using PeldaRia.Utils.Threading;
using UnityEngine;

namespace Sydenor.Backend.Avatar
{
    public class BasicUserAvatarInitializer : IUserAvatarInitializer, IUserMandatoryDataLoader
    {
        private static readonly ILogger Log = SydenorLogger.GetLogger();

        private readonly IAvatarPartsManager avatarPartsManager;
        private readonly IAvatarInfoManager avatarInfoManager;
        private readonly IAssetInstanceManager assetInstanceManager;
        private readonly IAvatarAssetManager avatarAssetManager;
        private readonly AppSettingsManager appSettingsManager;
        private readonly ICancellationTokenProvider cancellationTokenProvider;
        private readonly IMetricManager metricManager;
        
        private static bool Debug => Log.IsDebugEnabled && AppConfig.Debug.DebugAvatar;
        
        /// <summary>
        /// Stays null until Init reaches SetAssetBundleUrl; a run that fails earlier leaves the
        /// previous value.
        /// </summary>
        public string AssetBundleUrl { get; private set; }

        public bool MandatoryDataReady { get; private set; }

        public BasicUserAvatarInitializer(IAvatarPartsManager avatarPartsManager, 
            IAssetInstanceManager assetInstanceManager, 
            IAvatarInfoManager avatarInfoManager,
            IAvatarAssetManager avatarAssetManager, 
            AppSettingsManager appSettingsManager,
            IMetricManager metricManager,
            ICancellationTokenProvider cancellationTokenProvider)
        {
            this.avatarPartsManager = avatarPartsManager;
            this.assetInstanceManager = assetInstanceManager;
            this.avatarInfoManager = avatarInfoManager;
            this.avatarAssetManager = avatarAssetManager;
            this.appSettingsManager = appSettingsManager;
            this.metricManager = metricManager;
            this.cancellationTokenProvider = cancellationTokenProvider;
        }

        /// <summary>
        /// MandatoryDataReady mirrors the last Init result, so a failed or cancelled run sets it
        /// back to false.
        /// </summary>
        public async Task<bool> MandatoryDataInit(CancellationToken ct)
        {
            MandatoryDataReady = await Init(ct);
            return MandatoryDataReady;
        }

        public async Task<bool> Init(CancellationToken ct)
        {
            if (Debug)
                Log.Debug("Avatar: Loading mandatory data - started");
            using IIntervalDurationLogScope intervalMetrics = metricManager.CreateIntervalDurationScope(Log.ForInfoEvent().Message("Avatar init"), "Init");
            try
            {
                // Bundles that are already loaded are dropped before the new catalogue and URL are
                // applied.
                TryUnloadAllAssetBundles();

                (Dictionary<string, List<PartDetailData>> allParts, string assetUrl) = await InitAllParts(ct);
                intervalMetrics.AddInterval("init_all_parts");
                
                List<AvatarPresetData> presets = await InitAllPresets(ct);
                intervalMetrics.AddInterval("init_all_preset");

                (Dictionary<string, List<AvatarPart>> defaultParts, Dictionary<string, AvatarPresetData> defaultPresets) = await InitDefaultParts(ct);
                intervalMetrics.AddInterval("init_default_parts");
                
                // The URL has to be chosen before the asset manager is initialised with it and
                // before it is compared with the saved URL.
                SetAssetBundleUrl(assetUrl);
                
                avatarAssetManager.Init(AssetBundleUrl);
                intervalMetrics.AddInterval("init_asset_manager");

                // This runs after the asset manager has been initialised with the new URL, because
                // it clears that manager's cache.
                await TryClearCacheForNewUrlAsync();
                intervalMetrics.AddInterval("clear_cache");
                
                await assetInstanceManager.InitAsync(allParts, defaultParts, presets, defaultPresets, AssetBundleUrl, ct);
                intervalMetrics.AddInterval("ini_asset_instance_manager");

                UserAvatarSetup userSetup = await avatarInfoManager.GetCurrentUserAvatarSetupAsync(ct);
                intervalMetrics.AddInterval("current_user_setup_loading");
                
                // Downloads are only started here, so Init can return true before any prefab has
                // finished loading.
                LoadBasicAssets(userSetup);
                intervalMetrics.AddInterval("basic_assets_start_loading");

                if (Debug)
                    Log.Debug("Avatar: Loading mandatory data - finished");
                return true;
            }
            catch (OperationCanceledException e)
            {
                Log.Info(e, "Avatar: Loading mandatory data - cancelled: {Message}", e.Message);
                return false;
            }
            catch (Exception e)
            {
                Log.Error(e, "Avatar: Loading mandatory data - error: {Message}", e.Message);
                return false;
            }
        }

        /// <summary>
        /// UnloadAllAssetBundles(true) also unloads objects loaded from those bundles, so nothing
        /// from the old bundles stays in memory.
        /// </summary>
        private void TryUnloadAllAssetBundles()
        {
            if (!AssetBundle.GetAllLoadedAssetBundles().Any())
                return;
            Log.Warn("Unloading all asset bundles");
            // All AssetBundles prepare for reloading
            AssetBundle.UnloadAllAssetBundles(true);
        }

        /// <summary>
        /// A non-empty forced URL from the app config always overrides the catalogue's bucket URL.
        /// </summary>
        private void SetAssetBundleUrl(string assetUrl)
        {
            if (!string.IsNullOrEmpty(AppConfig.Services.ForcedAssetBundlesUrl))
            {
                Log.Warn("Using forced AppConfig URL: {Url}", AppConfig.Services.ForcedAssetBundlesUrl);
                // for testing use config forced URL only
                AssetBundleUrl = AppConfig.Services.ForcedAssetBundlesUrl;
                return;
            }
            AssetBundleUrl = assetUrl;
        }

        /// <summary>
        /// Example: saved URL A and current URL B clear the asset cache and then save B, so the
        /// next run with B returns early. Saving happens after the clear, so a clear that throws
        /// leaves A stored and the comparison triggers again next time.
        /// </summary>
        private async Task TryClearCacheForNewUrlAsync()
        {
            AppSettingsData settings = appSettingsManager.Load();
            if (string.Equals(settings.LastAssetBundleUrl, AssetBundleUrl))
                return;
            Log.Info("Asset URL changed, clearing the cache");
            await avatarAssetManager.ClearAsync();
            appSettingsManager.Save(s => s.LastAssetBundleUrl = AssetBundleUrl);
        }

        /// <summary>
        /// Each download is started with AsyncCall and not awaited. All three use the
        /// user-operation token from the provider rather than the token passed to Init.
        /// </summary>
        private void LoadBasicAssets(UserAvatarSetup userSetup)
        {
            CancellationToken ct = cancellationTokenProvider.GetUserOperationToken();
            assetInstanceManager.DownloadPrefabsAsync(userSetup, ct).AsyncCall();
            assetInstanceManager.DownloadDefaultPrefabsAsync(ct).AsyncCall();
            assetInstanceManager.DownloadPresetsAsync(GetSpecialPresetsForPreload(), ct).AsyncCall();
        }

        /// <summary>
        /// Parts are grouped by category, keeping catalogue order within each group. For example,
        /// parts in hair, top, hair become {"hair": [first, third], "top": [second]}. A null
        /// catalogue throws here, which Init reports as a failure.
        /// </summary>
        private async Task<(Dictionary<string, List<PartDetailData>>, string)> InitAllParts(CancellationToken ct)
        {
            AllAvatarPartsData allParts = await avatarPartsManager.GetAllAvailablePartsAsync(ct);
            var parts = allParts.Parts
                .GroupBy(p => p.Category)
                .ToDictionary(g => g.Key, g => g.ToList());
            string assetUrl = allParts.BucketUrl;
            return (parts, assetUrl);
        }

        /// <summary>
        /// For each gender slug, the first preset flagged as default for that gender is chosen. Its
        /// part list and the preset itself are stored under the slug. A gender without such a
        /// preset throws and aborts Init. If two genders share a slug, the later one overwrites the
        /// earlier.
        /// </summary>
        private async Task<(Dictionary<string, List<AvatarPart>>, Dictionary<string, AvatarPresetData>)> InitDefaultParts(CancellationToken ct)
        {
            AllAvatarGendersData allGenders = await avatarPartsManager.GetAllGendersAsync(ct);
            
            List<AvatarPresetData> presets = await avatarInfoManager.GetAvatarPresetsAsync(false, ct);

            Dictionary<string, List<AvatarPart>> defaultParts = new ();
            Dictionary<string, AvatarPresetData> defaultPresets = new ();
            foreach (AvatarGenderData genderData in allGenders.Genders)
            {
                string gender = genderData.Slug;
                AvatarPresetData defaultGenderPreset = presets.FirstOrDefault(preset => preset.DefaultForGender && preset.Gender == gender); 
                if (defaultGenderPreset == null) 
                    throw new Exception("Missing default preset for gender " + genderData.Title);
                defaultParts[gender] = defaultGenderPreset.Parts;
                defaultPresets[gender] = defaultGenderPreset;
            }
            return (defaultParts, defaultPresets);
        }

        private async Task<List<AvatarPresetData>> InitAllPresets(CancellationToken ct)
        {
            return await avatarInfoManager.GetAvatarPresetsAsync(false, ct);
        }

        /// <summary>
        /// Union merges the ghost-rider preset values with all virtual-rider presets and drops
        /// duplicates, so a preset listed in both is downloaded only once.
        /// </summary>
        private static List<string> GetSpecialPresetsForPreload()
        {
            return GhostRidersConstants.Presets.Values
                .Union(VirtualRider.GetAllPresets())
                .ToList();
        }

    }
}
