/*
 * Keeps the avatar part and preset catalogue, and loads, instantiates and unloads part prefabs
 * from asset bundles. InitAsync loads the bundle manifest and builds the lookup tables that every
 * Get method and load path reads, so it must finish before any prefab is loaded. Each prefab load
 * goes through LoadPrefabAsync, which lets only one caller at a time work on an asset id, loads
 * the manifest dependencies in texture, shader, material, then other order, and caches prefab and
 * dependency bundles in concurrent dictionaries. Live instances are counted when a prefab is
 * instantiated and decremented through ARAvatarSetup.PartReleaseAction. Dependency bundles carry a
 * count of the prefabs that use them and are unloaded when that count reaches zero. The unload
 * heuristics object decides when to call UnloadPrefab.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using NLog;
using PeldaRia.AR;
using PeldaRia.Assetbundles;
using PeldaRia.Common;
using PeldaRia.Configurations;
using PeldaRia.Logging;
using PeldaRia.Utils;
using Sydenor.Backend.Avatar;
using Sydenor.Backend.Avatar.Model;
using Sydenor.Backend.FeatureFlags;
using Sydenor.Backend.Logging.Metrics;
using Sydenor.Backend.User;
using Sydenor.Http;
using Sydenor.Http.Core;
using Sydenor.Http.Operation;
using UnityEngine;
using AvatarExtension = Sydenor.Backend.Avatar.AvatarExtension;

namespace Sydenor.Backend.AR.Avatar
{
    /// <summary>
    /// The catalogue tables are plain dictionaries rebuilt by InitAsync, while the load-state
    /// tables are concurrent dictionaries, because they are touched from the parallel tasks started
    /// by Task.WhenAll.
    /// </summary>
    public class AssetInstanceManager : IAssetInstanceManager
    {
        private static readonly ILogger Log = SydenorLogger.GetLogger();

        #region Constants

        /// <summary>
        /// Sort key used by GetAvatarParts, lowest first. A category missing here gets
        /// CategoryPriority.Count, which is 13, so such parts sort after "head" (11) but still
        /// before "body" (99).
        /// </summary>
        private static readonly Dictionary<string, int> CategoryPriority = new()
        {
            {"frame", 0},
            {"wheels", 1},
            {"helmet", 2},
            {"shoes", 3},
            {"glasses", 4},
            {"jersey", 5},
            {"hair", 6},
            {"watch", 7},
            {"bibs", 8},
            {"socks", 9},
            {"gloves", 10},
            {"head", 11},
            {"body", 99}
        };

        #endregion

        /// <summary>
        /// Does the actual downloading and bundle loading; it is built with
        /// maxParallelPartLoadThread as its parallel limit.
        /// </summary>
        private readonly AssetInstanceManagerHelper loader;
        private readonly IAvatarAssetManager avatarAssetManager;

        private readonly IFeatureFlagManager featureFlagManager;
        private readonly IHttpRequestManager httpRequestManager;
        private readonly IMetricManager metricManager;

        /// <summary>
        /// Asset id to part data across all categories; when two parts share an asset id, the one
        /// added later replaces the earlier one.
        /// </summary>
        private readonly Dictionary<string, PartDetailData> partDataByAssetId;
        /// <summary>
        /// Category, then part Id, to part data. LoadPrefabsAsync may replace an entry here with
        /// the default part's data after a fallback.
        /// </summary>
        private readonly Dictionary<string, Dictionary<string, PartDetailData>> categorizedPartData;
        /// <summary>
        /// Gender, then category, to the single default part for that pair.
        /// </summary>
        private readonly Dictionary<string, Dictionary<string, AvatarPart>> defaultPartData;
        private readonly Dictionary<string, AvatarPresetData> presetData;
        private readonly Dictionary<string, AvatarPresetData> defaultPresetData;

        /// <summary>
        /// Keeps the source bundle next to each cached prefab so it can be unloaded with
        /// Unload(true) later.
        /// </summary>
        private readonly ConcurrentDictionary<string, (GameObject prefab, AssetBundle bundle)> loadedPrefabs;
        private readonly ConcurrentDictionary<string, (UnityEngine.Object[] assets, AssetBundle bundle)> loadedDependencies;
        /// <summary>
        /// Number of live GameObjects cloned from each asset id: InstantiatePrefab adds one, and
        /// OnInstanceDestroyed removes one.
        /// </summary>
        private readonly ConcurrentDictionary<string, int> activeInstances;
        /// <summary>
        /// Number of prefabs, loaded or still loading, that reference each dependency bundle; a
        /// bundle is unloaded only when this reaches zero.
        /// </summary>
        private readonly ConcurrentDictionary<string, int> prefabDependenciesUsage;

        /// <summary>
        /// In-flight prefab loads per asset id. While an entry exists, UnloadPrefab leaves that
        /// prefab alone, and LoadingPartsInProgress reports true.
        /// </summary>
        private readonly Dictionary<string, AssetLoadItem> prefabLoadItems = new();
        private readonly object prefabLoadItemsLock = new();

        private readonly Dictionary<string, AssetLoadItem> dependencyLoadItems = new();
        private readonly object dependencyLoadItemsLock = new();

        /// <summary>
        /// Count is the number of callers waiting on or running a load for one id. The one-slot
        /// semaphore lets them run one after another, so later callers find the cached result
        /// instead of loading again.
        /// </summary>
        private class AssetLoadItem
        {
            public int Count;
            public readonly SemaphoreSlim Semaphore = new(1, 1);
        }

        /// <summary>
        /// Six parallel loads on desktop platforms and three on all others.
        /// </summary>
        private readonly int maxParallelPartLoadThread = Platform.IsDesktop ? 6 : 3;

        /// <summary>
        /// Prefix buckets for dependency names, checked in this order. The final empty string
        /// matches any name, so "tex_a" goes to bucket 0, "mat_a" to bucket 2, and a name with none
        /// of the prefixes goes to bucket 3.
        /// </summary>
        private readonly string[] dependencyLoadingOrder =
        {
            "tex_",
            "sha_",
            "mat_",
            ""
        };

        private readonly string platformDirectoryName;

        /// <summary>
        /// Set only by LoadManifestAsync and read by every dependency lookup, so it is null until
        /// InitAsync has run.
        /// </summary>
        private AssetBundleManifest manifest;
        /// <summary>
        /// Base address joined directly to the platform directory name in ShouldFallbackToDefault;
        /// no separator is inserted between the two.
        /// </summary>
        private string assetBundleUrl;

        public AssetInstanceManagerUnloadHeuristics Heuristics { get; }
        /// <summary>
        /// When true, UnloadPrefab keeps default parts loaded; the constructor turns it on.
        /// </summary>
        public bool DontUnloadDefaults { get; set; }

        /// <summary>
        /// True while any prefab or dependency load still has a waiting or running caller.
        /// </summary>
        public bool LoadingPartsInProgress => prefabLoadItems.Count != 0 || dependencyLoadItems.Count != 0;

        public AssetInstanceManager(IAvatarAssetManager avatarAssetManager, IFeatureFlagManager featureFlagManager,
            IHttpRequestManager httpRequestManager, IMetricManager metricManager)
        {
            this.avatarAssetManager = avatarAssetManager;
            this.featureFlagManager = featureFlagManager;
            this.httpRequestManager = httpRequestManager;
            this.metricManager = metricManager;

            partDataByAssetId = new Dictionary<string, PartDetailData>();
            categorizedPartData = new Dictionary<string, Dictionary<string, PartDetailData>>();
            defaultPartData = new Dictionary<string, Dictionary<string, AvatarPart>>();
            presetData = new Dictionary<string, AvatarPresetData>();
            defaultPresetData = new Dictionary<string, AvatarPresetData>();

            loadedPrefabs = new ConcurrentDictionary<string, (GameObject, AssetBundle)>();
            loadedDependencies = new ConcurrentDictionary<string, (UnityEngine.Object[], AssetBundle)>();
            activeInstances = new ConcurrentDictionary<string, int>();
            prefabDependenciesUsage = new ConcurrentDictionary<string, int>();

            // The hook is set through the type, not an instance, so release callbacks go to the
            // manager that was constructed most recently.
            ARAvatarSetup.PartReleaseAction = OnInstanceDestroyed;
            DontUnloadDefaults = true;

            loader = new AssetInstanceManagerHelper(avatarAssetManager, maxParallelPartLoadThread);
            // The heuristics get UnloadPrefab as their callback, and that is how they drive prefab
            // unloading.
            Heuristics = new AssetInstanceManagerUnloadHeuristics(UnloadPrefab);

            // This must run after Heuristics is assigned, because it sets
            // Heuristics.UnloadingStrategy.
            UpdateAssetsUnloadingStrategy();

            // On a low-memory warning, UnloadUnusedAssets runs; the finalizer removes this
            // handler.
            LowMemoryWarning.lowMemory += OnLowMemoryWarning;

            // The platform directory name is only used to build the address for the HEAD check in
            // ShouldFallbackToDefault.
            var assetPlatform = AssetPlatformHelper.GetAssetPlatform();
            platformDirectoryName = AssetPlatformHelper.GetString(assetPlatform);
        }

        ~AssetInstanceManager()
        {
            LowMemoryWarning.lowMemory -= OnLowMemoryWarning;
        }

        /// <summary>
        /// Each table is cleared and rebuilt. Dictionary.Add and ToDictionary throw on duplicate
        /// keys: a category or preset id listed twice, a part Id repeated within one category, or
        /// two defaults with the same category for one gender.
        /// </summary>
        public async Task InitAsync(Dictionary<string, List<PartDetailData>> parts,
            Dictionary<string, List<AvatarPart>> defaultParts, List<AvatarPresetData> presets,
            Dictionary<string, AvatarPresetData> defaultPresets, string assetBundleUrl,
            CancellationToken ct = default)
        {
            // The manifest is loaded before the tables are touched, so a manifest failure throws
            // before any table is cleared.
            await LoadManifestAsync(ct);
            
            partDataByAssetId.Clear();
            foreach (var (_, partList) in parts)
            {
                foreach (var part in partList)
                {
                    partDataByAssetId[part.PartAssetId] = part;
                }
            }

            categorizedPartData.Clear();
            foreach (var (key, value) in parts)
            {
                // Inner dictionaries are keyed by part Id, which is the key GetPartData(category,
                // partId) looks up.
                categorizedPartData.Add(key, value.ToDictionary(x => x.Id));
            }

            defaultPartData.Clear();
            foreach (var (key, value) in defaultParts)
            {
                // Keyed by Category, so each gender can have only one default per category.
                defaultPartData.Add(key, value.ToDictionary(x => x.Category));
            }

            presetData.Clear();
            foreach (var p in presets)
            {
                presetData.Add(p.Id, p);
            }

            defaultPresetData.Clear();
            foreach (var (key, value) in defaultPresets)
            {
                defaultPresetData.Add(key, value);
            }

            this.assetBundleUrl = assetBundleUrl;
        }

        /// <summary>
        /// Call this again to re-read the platform check and the feature flag after either may have
        /// changed.
        /// </summary>
        public void UpdateAssetsUnloadingStrategy()
        {
            Heuristics.UnloadingStrategy = GetAssetsUnloadHeuristics();
        }

        /// <summary>
        /// Returns null when either the category or the part id is unknown.
        /// </summary>
        public PartDetailData GetPartData(string category, string partId)
        {
            if (categorizedPartData.TryGetValue(category, out var category2))
            {
                if (category2.TryGetValue(partId, out var result))
                {
                    return result;
                }
            }

            return null;
        }

        public PartDetailData GetPartData(string assetId)
        {
            return partDataByAssetId.GetValueOrDefault(assetId);
        }

        public AvatarPresetData GetPresetData(string presetId)
        {
            if (presetData.TryGetValue(presetId, out var result))
            {
                return result;
            }

            return null;
        }

        /// <summary>
        /// Returns the live key collection, so it shows the new categories after a later InitAsync.
        /// </summary>
        public IEnumerable<string> GetCategories()
        {
            return categorizedPartData.Keys;
        }

        /// <summary>
        /// Hands out the internal dictionary as a read-only view; a later InitAsync changes what
        /// callers see.
        /// </summary>
        public IReadOnlyDictionary<string, AvatarPresetData> GetAllPresetsData()
        {
            return presetData;
        }

        /// <summary>
        /// The first part decides the gender; if there are no parts, the preset does.
        /// ArgumentException is thrown for a null setup, an unknown first part, an unknown preset,
        /// or a setup with neither parts nor a preset.
        /// </summary>
        public UserGender GetSetupGender(UserAvatarSetup setup)
        {
            if (setup == null)
            {
                throw new ArgumentException("Couldn't decide gender, setup is null!", nameof(setup));
            }

            // Only the first listed part is looked up; the other parts are not checked.
            var part = setup.Parts.FirstOrDefault();
            if (part != null)
            {
                var partData = GetPartData(part.Category, part.Id);
                if (partData == null)
                {
                    throw new ArgumentException(
                        "Couldn't decide gender, invalid part in setup - category: \"" + part.Category + "\", id: \"" +
                        part.Id + "\"", nameof(setup));
                }

                return partData.Gender.ConvertGender();
            }

            if (!string.IsNullOrEmpty(setup.PresetId))
            {
                var presetData = GetPresetData(setup.PresetId);
                if (presetData == null)
                {
                    throw new ArgumentException(
                        "Couldn't decide gender, no parts and preset id is invalid: \"" + setup.PresetId + "\"",
                        nameof(setup));
                }

                return presetData.Gender.ConvertGender();
            }

            throw new ArgumentException("Couldn't decide gender, setup is empty!", nameof(setup));
        }

        /// <summary>
        /// The numeric id becomes the preset key through ToString, so 12 looks up "12". When the
        /// preset is unknown, a deep copy of the setup is returned.
        /// </summary>
        public UserAvatarSetup ApplyForcedPreset(UserAvatarSetup setup, int presetId)
        {
            var presetData = GetPresetData(presetId.ToString());
            if (presetData == null)
            {
                Log.Warn("Trying to dress rider in forced preset, but the preset is invalid! ({PresetId})", presetId);
                return setup.DeepCopy();
            }

            return setup.ApplyForcedPreset(presetData);
        }

        /// <summary>
        /// Unlike the single-id overload, every failure path here returns the same setup instance,
        /// not a copy.
        /// </summary>
        public UserAvatarSetup ApplyForcedPreset(UserAvatarSetup setup, int? malePresetId, int? femalePresetId)
        {
            UserGender gender;
            try
            {
                gender = GetSetupGender(setup);
            }
            catch (ArgumentException ex)
            {
                Log.Warn("Couldn't determine gender while applying forced preset: {Message}", ex.Message);
                return setup;
            }

            // Any gender other than Male selects femalePresetId.
            var presetId = gender == UserGender.Male ? malePresetId : femalePresetId;
            if (presetId == null)
            {
                return setup;
            }

            var presetData = GetPresetData(presetId.Value.ToString());
            if (presetData == null)
            {
                Log.Warn("Trying to dress rider in forced preset, but the preset is invalid! ({PresetId})",
                    presetId.Value);
                return setup;
            }

            return setup.ApplyForcedPreset(presetData);
        }

        /// <summary>
        /// Frames whose subcategory is "road" or "gravel" are kept. Any other known frame has its
        /// frame and wheels replaced by the defaults for the frame's gender. An empty setup, or a
        /// setup with no frame or an unknown frame, is returned unchanged.
        /// </summary>
        public UserAvatarSetup ApplyForcedRoadBike(UserAvatarSetup setup)
        {
            if (setup.IsNullOrEmpty())
            {
                return setup;
            }

            var frame = setup.Parts.FirstOrDefault(x => x.Category == "frame");
            if (frame == null)
            {
                return setup;
            }

            var partData = GetPartData("frame", frame.Id);
            if (partData == null)
            {
                return setup;
            }

            if (partData.Subcategory is "road" or "gravel")
            {
                return setup;
            }

            // The remaining parts keep their order, and the default frame and wheels are added at
            // the end, in that order.
            var parts = setup.Parts.Where(x => x.Category != "frame" &&
                                               x.Category != "wheels").ToList();
            parts.Add(GetDefaultPart(partData.Gender, "frame")!);
            parts.Add(GetDefaultPart(partData.Gender, "wheels")!);

            return new UserAvatarSetup()
            {
                PresetId = setup.PresetId,
                Parts = parts
            };
        }

        public AvatarPart GetDefaultPart(string gender, string category)
        {
            if (defaultPartData.TryGetValue(gender, out var categories))
            {
                if (categories.TryGetValue(category, out var part))
                {
                    return part;
                }
            }

            return null;
        }

        public AvatarPresetData GetDefaultPreset(string gender)
        {
            return defaultPresetData.GetValueOrDefault(gender);
        }

        /// <summary>
        /// Checks only the cache; a load still in progress counts as not loaded.
        /// </summary>
        public bool IsPrefabLoaded(string category, string partId)
        {
            var partData = GetPartData(category, partId);
            return partData != null && loadedPrefabs.ContainsKey(partData.PartAssetId);
        }

        /// <summary>
        /// Synchronous and cache-only: it never starts a load, and each success adds one to the
        /// prefab's active instance count.
        /// </summary>
        public bool TryLoadPart(string category, string partId, out GameObject part)
        {
            part = null;

            var partData = GetPartData(category, partId);
            if (partData == null)
            {
                return false;
            }

            if (!loadedPrefabs.TryGetValue(partData.PartAssetId, out var result))
            {
                return false;
            }

            part = InstantiatePrefab(result.prefab, partData.PartAssetId);
            return true;
        }

        /// <summary>
        /// Returns (null, Color.white) when the default prefab is not cached yet; nothing is loaded
        /// here.
        /// </summary>
        public (GameObject go, Color color) LoadDefaultPart(string gender, string category)
        {
            var part = GetDefaultPart(gender, category);
            var partData = GetPartData(category, part.Id);
            if (loadedPrefabs.TryGetValue(partData?.PartAssetId, out var result))
            {
                return (InstantiatePrefab(result.prefab, partData.PartAssetId), part.Color.ToUnityColor());
            }

            return (null, Color.white);
        }

        public async Task<GameObject> LoadPartAsync(string category, string partId, CancellationToken ct = default)
        {
            var data = GetPartData(category, partId);
            if (data == null)
            {
                Log.Error("Failed to load avatar part, no data for following combination: [{Category} : {PartId}]. Check data consistency on server", category, partId);
                return null;
            }

            // Gets the asset id from the category and part pair, then uses the same load path as
            // the asset-id overload.
            return await LoadPartAsyncWithAssetID(data.PartAssetId, ct);
        }

        /// <summary>
        /// Every call returns a new instance, even when the prefab was already cached. The warning
        /// is skipped when the failure comes from cancellation.
        /// </summary>
        public async Task<GameObject> LoadPartAsyncWithAssetID(string assetId, CancellationToken ct = default)
        {
            var prefab = await LoadPrefabAsync(assetId, ct);
            if (prefab == null)
            {
                if (!ct.IsCancellationRequested)
                {
                    Log.Warn("Failed to load avatar part {AssetId}!", assetId);
                }
                
                return null;
            }
            
            return InstantiatePrefab(prefab, assetId);
        }
        
        /// <summary>
        /// Loads every part of the setup in parallel and returns true only if every part loaded; an
        /// unknown part counts as a failure. With allowFallback, a part whose bundle is missing on
        /// the server can be swapped for the default in setup.Parts.
        /// </summary>
        public async Task<bool> LoadPrefabsAsync(UserAvatarSetup setup, bool allowFallback = true, CancellationToken ct = default)
        {
            using var loadScope = metricManager.CreateDurationMetricScope(
                Log.ForInfoEvent().Message("AssetInstanceManager | load prefabs"), "LoadPrefabsAsync");
            // Task.WhenAll starts all part tasks before any is awaited, and All reduces their
            // results to one flag.
            return (await Task.WhenAll(GetAvatarParts(setup).Select(async x =>
            {
                if (x.Part == null)
                {
                    return false;
                }
                
                var result = await LoadPrefabAsync(x.Part.PartAssetId, ct);
                if (ct.IsCancellationRequested)
                {
                    return false;
                }
                
                // Try to fall back to the default part if the asset bundle is missing on the server.
                if (result == null && allowFallback)
                {
                    // Fallback happens only when the HEAD check reports 404; any other load
                    // failure leaves the result null and returns false.
                    var needDefaultFallback = await ShouldFallbackToDefault(x.Part.PartAssetId, ct);
                    if (ct.IsCancellationRequested)
                    {
                        return false;
                    }

                    if (needDefaultFallback)
                    {
                        var defaultPart = GetDefaultPart(x.Part.Gender, x.Part.Category);
                        if (defaultPart == null)
                        {
                            return false;
                        }

                        var defaultPartData = GetPartData(defaultPart.Category, defaultPart.Id);
                        if (defaultPartData == null)
                        {
                            return false;
                        }

                        result = await LoadPrefabAsync(defaultPartData.PartAssetId, ct);
                        if (ct.IsCancellationRequested)
                        {
                            return false;
                        }

                        // fallback successful, update setup
                        if (result != null)
                        {
                            // The caller's setup is changed in place, and a part found by
                            // reference equality is replaced with the default.
                            var index = setup.Parts.IndexOf(x.AvatarPart);
                            if (index >= 0)
                            {
                                setup.Parts[index] = defaultPart;
                            }
                            
                            if(categorizedPartData.TryGetValue(x.Part.Category, out var parts))
                            {
                                // After this, looking up the original part id returns the default
                                // part's data, until the next InitAsync rebuilds the table.
                                parts[x.Part.Id] = defaultPartData;     // replace part in caches, so it won't request again
                            }
                        }
                    }
                }

                return result != null;
            }))).All(x => x);
        }
        
        /// <summary>
        /// Loads the default part of every gender and category in parallel; true only if all of
        /// them load and the call is not cancelled.
        /// </summary>
        public async Task<bool> LoadDefaultPrefabsAsync(CancellationToken ct = default)
        {
            using var loadScope = metricManager.CreateDurationMetricScope(
                Log.ForInfoEvent().Message("AssetInstanceManager | load default prefabs"), "LoadDefaultPrefabsAsync");
            // ToArray takes a snapshot of the default parts before any task starts.
            return (await Task.WhenAll(defaultPartData.Values.SelectMany(x => x.Values).ToArray().Select(async x =>
            {
                var part = GetPartData(x.Category, x.Id);
                if (part == null)
                {
                    return false;
                }

                var result = await LoadPrefabAsync(part.PartAssetId, ct);
                if (ct.IsCancellationRequested || result == null)
                {
                    return false;
                }

                return true;
            }))).All(x => x);
        }

        /// <summary>
        /// Calls loader.DownloadAssetBundleAsync for each part and then for every manifest
        /// dependency, without filling the prefab or dependency caches. An exception or a null
        /// result makes that part false.
        /// </summary>
        public async Task<bool> DownloadPrefabsAsync(UserAvatarSetup setup, CancellationToken ct = default)
        {
            return (await Task.WhenAll(GetAvatarParts(setup).Select(async x =>
            {
                if (x.Part == null)
                {
                    return false;
                }

                try
                {
                    var assetId = x.Part.PartAssetId;
                    // A null result from the loader counts as a failed download.
                    var byte1 = await loader.DownloadAssetBundleAsync(assetId, ct);
                    if (ct.IsCancellationRequested)
                    {
                        return false;
                    }

                    if (byte1 == null)
                    {
                        return false;
                    }

                    return await DownloadDependencies(assetId, ct);
                }
                catch (Exception)
                {
                    return false;
                }
            }))).All(x => x);
        }

        /// <summary>
        /// Same flow as DownloadPrefabsAsync, but over every default part; unknown default entries
        /// count as failures.
        /// </summary>
        public async Task<bool> DownloadDefaultPrefabsAsync(CancellationToken ct = default)
        {
            return (await Task.WhenAll(defaultPartData.Values.SelectMany(x => x.Values).ToArray().Select(async x =>
            {
                var part = GetPartData(x.Category, x.Id);
                if (part == null)
                {
                    return false;
                }

                try
                {
                    var assetId = part.PartAssetId;
                    var byte1 = await loader.DownloadAssetBundleAsync(assetId, ct);
                    if (ct.IsCancellationRequested)
                    {
                        return false;
                    }

                    if (byte1 == null)
                    {
                        return false;
                    }

                    return await DownloadDependencies(assetId, ct);
                }
                catch (Exception)
                {
                    return false;
                }
            }))).All(x => x);
        }

        /// <summary>
        /// Runs one part after another, only for clothes categories, and skips unknown presets and
        /// parts. Download results are ignored, and the loop stops as soon as ct is cancelled.
        /// </summary>
        public async Task DownloadPresetsAsync(List<string> presetIDs, CancellationToken ct = default)
        {
            var presetParts = presetIDs.Select(GetPresetData).Where(x => x != null).SelectMany(x => x.Parts);
            foreach (var part in presetParts)
            {
                if (!AvatarExtension.ClothesCategories.Contains(part.Category))
                {
                    continue;
                }

                var partData = GetPartData(part.Category, part.Id);
                if (partData == null)
                {
                    continue;
                }

                var assetId = partData.PartAssetId;
                await loader.DownloadAssetBundleAsync(assetId, ct);
                if (ct.IsCancellationRequested)
                {
                    break;
                }

                await DownloadDependencies(assetId, ct);
                if (ct.IsCancellationRequested)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Only loads prefabs into the cache, without creating instances. The loop does not check
        /// ct itself, but once ct is cancelled each remaining LoadPrefabAsync call returns null
        /// because the semaphore wait throws at once.
        /// </summary>
        public async Task LoadPresetsAsync(List<string> presetIDs, CancellationToken ct = default)
        {
            using var loadScope = metricManager.CreateDurationMetricScope(
                Log.ForInfoEvent().Message("AssetInstanceManager | load presets"), "LoadPresetsAsync");
            var presetParts = presetIDs.Select(id => GetPresetData(id)).Where(x => x != null)
                .SelectMany(x => x.Parts);

            foreach (var part in presetParts)
            {
                if (!AvatarExtension.ClothesCategories.Contains(part.Category))
                {
                    continue;
                }

                var partData = GetPartData(part.Category, part.Id);
                if (partData != null)
                {
                    await LoadPrefabAsync(partData.PartAssetId, ct);
                }
            }
        }

        /// <summary>
        /// Each lambda runs up to its first await before the next one starts, so ScheduleSetupPart
        /// is called in CategoryPriority order, with the load task already running, before any load
        /// finishes.
        /// </summary>
        public async Task SetupAvatarAsync(ARAvatarSetup avatarSetup, UserAvatarSetup setup,
            CancellationToken ct = default)
        {
            await Task.WhenAll(GetAvatarParts(setup).Select(async x =>
            {
                if (x.Part == null)
                {
                    return;
                }

                var prefabTask = LoadPartAsyncWithAssetID(x.Part.PartAssetId, ct);
                avatarSetup.ScheduleSetupPart(prefabTask, x.AvatarPart.Category,
                    x.AvatarPart.Color.ToUnityColor());

                await prefabTask;
            }));
        }

        /// <summary>
        /// A null gender returns every part in the category. An unknown category throws instead of
        /// returning an empty list.
        /// </summary>
        public List<PartDetailData> GetCategoryParts(string gender, string category)
        {
            if (categorizedPartData.TryGetValue(category, out var value))
            {
                return gender == null
                    ? value.Values.ToList()
                    : value.Where(x => x.Value.Gender == gender).Select(x => x.Value).ToList();
            }

            throw new ArgumentOutOfRangeException("Specified category \"" + category + "\" doesn't exist!");
        }

        /// <summary>
        /// Bypasses the heuristics and tries to unload every cached prefab with no tracked or zero
        /// instances; UnloadPrefab still applies its own skip rules.
        /// </summary>
        public void UnloadUnusedResourcesDebug()
        {
            var unusedPrefabs = loadedPrefabs.Keys.Where(x => !activeInstances.ContainsKey(x) || activeInstances[x] == 0)
                .ToList();
            foreach (var assetId in unusedPrefabs)
            {
                UnloadPrefab(assetId);
            }
        }

        /// <summary>
        /// First the heuristics unload according to their strategy, then Unity frees assets that
        /// are no longer referenced.
        /// </summary>
        public void UnloadUnusedAssets()
        {
            if (Heuristics == null)
            {
                return;
            }

            Heuristics.UnloadUnusedAssets();

            Resources.UnloadUnusedAssets();
        }

        /// <summary>
        /// Unloads every prefab and dependency bundle with Unload(true), which also destroys the
        /// objects loaded from them, so live instances lose those assets.
        /// </summary>
        public void ForceUnloadAll()
        {
            Heuristics.Clear();

            // The bundles are collected before the caches are cleared, because the cache entries
            // are the only references to them here.
            var bundles = loadedPrefabs.Select(x => x.Value.bundle).ToList();
            bundles.AddRange(loadedDependencies.Select(x => x.Value.bundle));

            loadedPrefabs.Clear();
            loadedDependencies.Clear();

            bundles.ForEach(x =>
            {
                x.Unload(true);
            });
        }

        /// <summary>
        /// Searches every category for the first part with this asset id, then compares its Id with
        /// the default for its gender and category. Missing gender or category entries are logged
        /// and give false.
        /// </summary>
        private bool IsDefault(string assetId)
        {
            string category = null;
            PartDetailData partDetailData = null;
            foreach (var pair in categorizedPartData)
            {
                partDetailData = pair.Value.Values.FirstOrDefault(x => x.PartAssetId == assetId);
                if (partDetailData != null)
                {
                    category = pair.Key;
                    break;
                }
            }

            if (partDetailData != null)
            {
                try
                {
                    return defaultPartData[partDetailData.Gender][category].Id == partDetailData.Id;
                }
                catch (KeyNotFoundException)
                {
                    Log.Warn("Default parts doesn't contain either gender {Gender} or category {Category} (part {AssetId})",
                        partDetailData.Gender, partDetailData.Category, assetId);
                }
            }

            return false;
        }

        /// <summary>
        /// The manifest path comes from avatarAssetManager. Unload(false) frees the manifest bundle
        /// but keeps the loaded AssetBundleManifest object usable; on failure Unload(true) discards
        /// both, and the method throws.
        /// </summary>
        private async Task LoadManifestAsync(CancellationToken ct)
        {
            var manifestBundle = AssetBundle.LoadFromFile(await avatarAssetManager.GetManifestAsync(ct));
            if (manifestBundle == null)
            {
                throw new Exception("Loading manifest asset bundle failed.");
            }

            manifest = manifestBundle.LoadAsset<AssetBundleManifest>("AssetBundleManifest");
            if (manifest == null)
            {
                manifestBundle.Unload(true);
                throw new Exception("Loading manifest asset bundle failed.");
            }
            manifestBundle.Unload(false);
        }

        /// <summary>
        /// Sorted with the stable OrderBy, so parts with equal priority keep their order. An
        /// unknown part is still yielded with a null Part, which callers count as a failure. The
        /// sequence is lazy, so each enumeration sorts and logs again.
        /// </summary>
        private IEnumerable<(AvatarPart AvatarPart, PartDetailData Part)> GetAvatarParts(UserAvatarSetup setup)
        {
            var sortedParts = setup.Parts.OrderBy(part =>
                CategoryPriority.ContainsKey(part.Category) ? CategoryPriority[part.Category] : CategoryPriority.Count);
            foreach (var part in sortedParts)
            {
                var partData = GetPartData(part.Category, part.Id);
                if (partData == null)
                {
                    Log.Warn("Avatar contains unknown part: {Category}/{Id}!", part.Category, part.Id);
                }

                yield return (part, partData);
            }
        }
        
        /// <summary>
        /// Callers A and B both ask for "x": Count becomes 2, A gets the semaphore and loads, B
        /// waits and then finds "x" in loadedPrefabs. The entry is removed when the last of them
        /// leaves.
        /// </summary>
        private async Task<GameObject> LoadPrefabAsync(string assetId, CancellationToken ct)
        {
            using var loadScope = metricManager.CreateDurationMetricScope(Log.ForInfoEvent()
                .Message("AssetInstanceManager | LoadingPrefab: {Id}", assetId), "LoadPrefabAsync");
            AssetLoadItem item = null;
            lock (prefabLoadItemsLock)
            {
                if (!prefabLoadItems.TryGetValue(assetId, out item))
                {
                    item = new();
                    prefabLoadItems.Add(assetId, item);
                }

                // The count is raised under the lock before waiting, so UnloadPrefab sees the load
                // as in flight from this point.
                item.Count++;
            }

            var cancelled = false;
            try
            {
                // A cancelled wait means the slot was never taken, so the finally block must not
                // release it.
                await item.Semaphore.WaitAsync(ct);
            }
            catch (OperationCanceledException)
            {
                cancelled = true;
            }
            try
            {
                if (cancelled)
                {
                    return null;
                }

                if (loadedPrefabs.TryGetValue(assetId, out var prefabPair))
                {
                    return prefabPair.prefab;
                }

                return await LoadNewPrefabAsync(assetId, ct);
            }
            finally
            {
                // The count is lowered first, and the entry is dropped when it reaches zero, so
                // the next caller starts with a fresh item.
                lock (prefabLoadItemsLock)
                {
                    item.Count--;
                    if (item.Count <= 0)
                    {
                        prefabLoadItems.Remove(assetId);
                    }
                }

                // Releasing a one-slot SemaphoreSlim that is already free throws
                // SemaphoreFullException, so only a caller that got the slot releases it.
                if (!cancelled)
                {
                    item.Semaphore.Release();
                }
            }
        }

        /// <summary>
        /// Dependency usage is raised before anything loads, so a parallel UnloadPrefab that shares
        /// a dependency cannot bring its count to zero mid-load. If no prefab comes out, the
        /// finally block gives the counts back and unloads dependencies that reach zero.
        /// </summary>
        private async Task<GameObject> LoadNewPrefabAsync(string assetId, CancellationToken ct)
        {
            // GetAllDependencies returns direct and indirect dependency bundle names from the
            // manifest.
            string[] dependencies = manifest.GetAllDependencies(assetId);
            AssetBundle assetBundle = null;
            GameObject prefab = null;
            try
            {
                foreach (string dependencyId in dependencies)
                {
                    prefabDependenciesUsage.AddOrUpdate(dependencyId, 1, (_, x) => x + 1);
                }

                // A false result is treated as cancellation when ct is cancelled, and otherwise as
                // a load error that is logged below.
                if (!await LoadDependencyAssetBundlesAsync(dependencies, ct))
                {
                    if (ct.IsCancellationRequested)
                    {
                        return null;
                    }

                    throw new Exception($"Failed to load some dependency for prefab {assetId}!");
                }

                (prefab, assetBundle) = await loader.RequestPrefabBundleLoad(assetId, ct);

                if (prefab == null)
                {
                    if (ct.IsCancellationRequested)
                    {
                        return null;
                    }

                    throw new ArgumentNullException(nameof(prefab), $"Failed to load prefab {assetId} from asset bundle");
                }
            }
            catch (OperationCanceledException)
            {
                return null;
            }
            catch (Exception ex)
            {
                Log.Warn(ex, "Trying to load prefab {AssetId} failed with {Message}!", assetId, ex.Message);
                return null;
            }
            finally
            {
                if (prefab == null)
                {
                    foreach (string dependencyId in dependencies)
                    {
                        // A dependency used by one other prefab goes from 2 to 1 and stays loaded;
                        // one that drops to 0 is unloaded.
                        if (prefabDependenciesUsage.AddOrUpdate(dependencyId, 0, (_, x) => x - 1) <= 0)
                        {
                            UnloadDependency(dependencyId);
                        }
                    }
                }
            }

            // If an entry already exists, the extra usage counts are given back, but the prefab
            // just loaded is still returned to the caller.
            if (!loadedPrefabs.TryAdd(assetId, (prefab, assetBundle)))
            {
                foreach (string dependencyId in dependencies)
                {
                    prefabDependenciesUsage.AddOrUpdate(dependencyId, 0, (_, x) => x - 1);
                }

                Log.Warn("Failed to add loaded prefab {AssetId} already loaded!", assetId);
            }

            return prefab;
        }

        /// <summary>
        /// Skipped for protected defaults, for prefabs with live instances, and for prefabs with a
        /// load in flight. Otherwise the prefab bundle is unloaded, and each manifest dependency's
        /// usage is lowered and unloaded at zero.
        /// </summary>
        private void UnloadPrefab(string assetId)
        {
            if (DontUnloadDefaults && IsDefault(assetId))
            {
                return;
            }

            if (activeInstances.TryGetValue(assetId, out int _activeInstances) && _activeInstances > 0)
            {
                Log.Warn(
                    "Trying to unload prefab {AssetId}, that is currently still being used (in {ActiveInstances} instances)!",
                    assetId, activeInstances[assetId]);
                return;
            }

            lock (prefabLoadItemsLock)
            {
                // A pending load would read or refill loadedPrefabs, so unloading now could pull
                // the bundle out from under it.
                if (prefabLoadItems.ContainsKey(assetId))
                {
                    return;
                }
            }

            activeInstances.TryRemove(assetId, out _);

            if (loadedPrefabs.TryRemove(assetId, out var bundle))
            {
                try
                {
                    // A bundle object that is already destroyed throws MissingReferenceException,
                    // which is ignored.
                    bundle.bundle.Unload(true);
                }
                catch (UnityEngine.MissingReferenceException)
                {
                }
            }

            string[] dependencies = manifest.GetAllDependencies(assetId);
            for (int i = 0; i < dependencies.Length; i++)
            {
                string dependency = dependencies[i];
                if (!prefabDependenciesUsage.ContainsKey(dependency))
                {
                    Log.Warn("Part dependency {Dependency} usage is not tracked!", dependency);
                    return;
                }

                // If the counter has gone missing, AddOrUpdate starts it at 0, which also unloads
                // the dependency.
                int usageCount = prefabDependenciesUsage.AddOrUpdate(dependency, 0, (_, x) => x - 1);
                if (usageCount <= 0)
                {
                    if (usageCount < 0)
                    {
                        Log.Warn("Part dependency {Dependency} usage counting failed!", dependency);
                    }

                    UnloadDependency(dependency);
                }
            }
        }

        /// <summary>
        /// Example: ["mat_a", "tex_b", "mesh_c"] gives the buckets [tex_b], [], [mat_a], [mesh_c],
        /// which load one bundle at a time in that order. Returns false at the first cancellation
        /// or failure, and true when every bundle is loaded or was already cached.
        /// </summary>
        private async Task<bool> LoadDependencyAssetBundlesAsync(IEnumerable<string> bundles,
            CancellationToken ct = default)
        {
            var queues = dependencyLoadingOrder.Select(_ => new List<string>()).ToArray();
            foreach (var bundle in bundles)
            {
                queues[GetDependencyLoadingOrder(bundle)].Add(bundle);
            }

            foreach (var queue in queues)
            {
                if (queue.Count == 0)
                {
                    continue;
                }

                // The filter is lazy, so each name is checked against the cache just before its
                // turn, and the check is repeated after the semaphore wait to catch parallel
                // loaders.
                var needsLoad =
                    queue.Where(assetId => !loadedDependencies.TryGetValue(assetId, out _));
                foreach (var assetId in needsLoad)
                {
                    AssetLoadItem item = null;
                    lock (dependencyLoadItemsLock)
                    {
                        if (!dependencyLoadItems.TryGetValue(assetId, out item))
                        {
                            item = new();
                            dependencyLoadItems.Add(assetId, item);
                        }

                        item.Count++;
                    }

                    var cancelled = false;
                    try
                    {
                        await item.Semaphore.WaitAsync(ct);
                    }
                    catch (OperationCanceledException)
                    {
                        cancelled = true;
                    }
                    try
                    {
                        if (cancelled)
                        {
                            return false;
                        }

                        if (loadedDependencies.TryGetValue(assetId, out _))
                        {
                            // continue and return inside the try still run the finally block, so
                            // the count and the semaphore are always given back.
                            continue;
                        }

                        if (!await LoadNewDependencyJob(assetId, ct))
                        {
                            return false;
                        }
                    }
                    finally
                    {
                        lock (dependencyLoadItemsLock)
                        {
                            item.Count--;
                            if (item.Count <= 0)
                            {
                                dependencyLoadItems.Remove(assetId);
                            }
                        }

                        if (!cancelled)
                        {
                            item.Semaphore.Release();
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Any exception, cancellation included, becomes false. TryAdd leaves an existing entry in
        /// place.
        /// </summary>
        private async Task<bool> LoadNewDependencyJob(string assetId, CancellationToken ct)
        {
            try
            {
                var (loadedAssets, bundle) = await loader.RequestDependencyBundleLoad(assetId, ct);
                loadedDependencies.TryAdd(assetId, (loadedAssets, bundle));
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Unloads only a tracked dependency whose usage count is zero or less, and removes its
        /// counter before unloading the bundle.
        /// </summary>
        private void UnloadDependency(string assetId)
        {
            if (!prefabDependenciesUsage.ContainsKey(assetId))
            {
                Log.Warn("Part dependency {AssetId} usage is not tracked!", assetId);
                return;
            }

            if (prefabDependenciesUsage[assetId] > 0)
            {
                Log.Warn(
                    "Trying to unload prefab dependency {AssetId}, that is currently still being used (in {PrefabDependenciesUsage} prefabs)!",
                    assetId, prefabDependenciesUsage[assetId]);
                return;
            }

            prefabDependenciesUsage.TryRemove(assetId, out _);
            if (loadedDependencies.TryRemove(assetId, out var dependency))
            {
                try
                {
                    dependency.bundle.Unload(true);
                }
                catch (UnityEngine.MissingReferenceException)
                {
                }
            }
        }

        /// <summary>
        /// The first prefix that matches, compared ordinally, decides the bucket index.
        /// </summary>
        private int GetDependencyLoadingOrder(string assetId)
        {
            for (int i = 0; i < dependencyLoadingOrder.Length; i++)
            {
                if (assetId.StartsWith(dependencyLoadingOrder[i], StringComparison.Ordinal))
                {
                    return i;
                }
            }

            throw new IndexOutOfRangeException(
                $"Asset Bundle Name \"{assetId}\" failed to match with LoadingOrder prefixes to determine load order!");
        }

        /// <summary>
        /// Downloads every manifest dependency in parallel. The result is true only if all succeed;
        /// with no dependencies, All on an empty set gives true.
        /// </summary>
        private async Task<bool> DownloadDependencies(string assetId, CancellationToken ct = default)
        {
            return (await Task.WhenAll(manifest.GetAllDependencies(assetId).Select(async a =>
            {
                try
                {
                    var byte2 = await loader.DownloadAssetBundleAsync(a, ct);
                    if (ct.IsCancellationRequested)
                    {
                        return false;
                    }

                    if (byte2 == null)
                    {
                        return false;
                    }

                    return true;
                }
                catch (Exception)
                {
                    return false;
                }
            }))).All(x => x);
        }

        /// <summary>
        /// Each clone adds one to activeInstances and gets an ARAvatarPartMetaData holding the
        /// asset id, the subcategory as frame type, and the gender. The heuristics are told the
        /// prefab was used.
        /// </summary>
        private GameObject InstantiatePrefab(GameObject prefab, string assetId)
        {
            var go = UnityEngine.Object.Instantiate(prefab);
            activeInstances.AddOrUpdate(assetId, 1, (_, i) => i + 1);
            var metaData = go.AddComponent<ARAvatarPartMetaData>();
            var partData = GetPartData(assetId);
            metaData.AssetId = assetId;
            metaData.FrameType = partData.Subcategory;
            metaData.Gender = partData.Gender;
            Heuristics.MarkPrefabUsage(assetId);
            return go;
        }
        
        /// <summary>
        /// With base "B/", platform directory "P" and id "hair_01", the HEAD request goes to
        /// "B/P/hair_01". Only a 404 returns true; other statuses and any exception return false.
        /// </summary>
        private async Task<bool> ShouldFallbackToDefault(string id, CancellationToken ct = default)
        {
            try
            {
                var requestUri = assetBundleUrl + platformDirectoryName + "/" + id;
                var request = new HttpRequestMessage(HttpMethod.Head, requestUri);
                var operation = new HttpRequestOperation(request,
                    HttpCompletionOption.ResponseHeadersRead, ct);
                var operationResult = await httpRequestManager
                    .AddOperation(operation, QueueId.Models)
                    .ConfigureAwait(false);
                if ((int)operationResult.StatusCode == 404)
                {
                    Log.Error("Avatar part asset bundle not found on CDN: {AssetUrl}", requestUri);
                    return true;
                }
            }
            catch (Exception e)
            {
                Log.Warn(
                    "Error while checking existence of avatar part asset bundle on CDN, id: {AssetId}, message: {Message}",
                    id, e.Message);
            }

            return false;
        }

        /// <summary>
        /// Desktop always gets None. Other platforms get Immediate only when the
        /// ImmediateAssetsUnload flag is on, and the flag defaults to false.
        /// </summary>
        private AssetInstanceManagerUnloadHeuristics.UnloadingStrategyType GetAssetsUnloadHeuristics()
        {
            if (Platform.IsDesktop)
            {
                return AssetInstanceManagerUnloadHeuristics.UnloadingStrategyType.None;
            }

            if (featureFlagManager != null &&
                featureFlagManager.GetBool(FeatureFlag.ImmediateAssetsUnload, false))
            {
                return AssetInstanceManagerUnloadHeuristics.UnloadingStrategyType.Immediate;
            }

            return AssetInstanceManagerUnloadHeuristics.UnloadingStrategyType.None;
        }

        /// <summary>
        /// Called through ARAvatarSetup.PartReleaseAction. Untracked ids and counts already at zero
        /// are logged and ignored; when the count reaches zero, the heuristics mark the prefab
        /// unused and may later call UnloadPrefab.
        /// </summary>
        private void OnInstanceDestroyed(string assetId)
        {
            if (string.IsNullOrEmpty(assetId))
            {
                Log.Warn("Attempting to release null reference part");
                return;
            }

            if (!activeInstances.ContainsKey(assetId))
            {
                Log.Warn("Prefab usage of {AssetId} is not tracked!", assetId);
                return;
            }

            if (activeInstances[assetId] <= 0)
            {
                Log.Warn("Prefab usage of {AssetId} tracking failed!", assetId);
                return;
            }

            // If the entry was removed in the meantime, AddOrUpdate recreates it at 0, which also
            // marks the prefab unused.
            if (activeInstances.AddOrUpdate(assetId, 0, (_, x) => x - 1) == 0)
            {
                Heuristics.MarkUnusedPrefab(assetId);
            }
        }

        #region Event handlers

        /// <summary>
        /// The unload runs through the heuristics, then Resources.UnloadUnusedAssets.
        /// </summary>
        private void OnLowMemoryWarning()
        {
            UnloadUnusedAssets();
        }

        #endregion
        
        #region Debug info

        /// <summary>
        /// Sums the profiler's runtime memory size over every asset loaded from the dependency; 0
        /// when the dependency is not loaded.
        /// </summary>
        private long GetDependencySize(string assetId)
        {
            if (!loadedDependencies.TryGetValue(assetId, out var dependency))
            {
                return 0;
            }

            return dependency.assets.Sum(x => UnityEngine.Profiling.Profiler.GetRuntimeMemorySizeLong(x));
        }

        #endregion

        #region Debugging

        public Dictionary<string, int> GetPartDataCountByCategoryDebug()
        {
            return categorizedPartData.ToDictionary(x => x.Key, x => x.Value.Count);
        }

        public int GetPrefabCountDebug()
        {
            return loadedPrefabs.Values.Count;
        }

        /// <summary>
        /// Counts prefabs with at least one live instance.
        /// </summary>
        public int GetUsedPrefabCountDebug()
        {
            return activeInstances.Count(x => x.Value > 0);
        }

        /// <summary>
        /// Total number of live instances over all prefabs.
        /// </summary>
        public int GetActiveInstancesCountDebug()
        {
            return activeInstances.Values.Sum();
        }

        public Dictionary<string, int> GetDependencyCountByTypeDebug()
        {
            // Groups by the first three characters of the name, so "tex_a" and "tex_b" both count
            // under "tex".
            return loadedDependencies.GroupBy(x => x.Key.Substring(0, 3))
                .ToDictionary(x => x.Key, x => x.Count());
        }

        public long GetDependencyMemoryUsageDebug()
        {
            // Total runtime memory of all loaded dependency bundles, as computed by
            // GetDependencySize.
            return loadedDependencies.Keys.Sum(x => GetDependencySize(x));
        }

        #endregion
    }
}
