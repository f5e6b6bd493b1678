/*
 * Declares the contract for avatar assets, built from part, default-part and preset tables plus an
 * asset bundle URL passed to InitAsync. It answers lookups by category, part id, gender and preset
 * id, and rewrites a UserAvatarSetup through forced presets or a forced road bike. It also
 * downloads and loads prefabs as Unity GameObjects, applies a setup to an AR avatar, and unloads
 * assets.
 */
using Sydenor.Backend.Avatar.Model;
using Sydenor.Backend.User;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace Sydenor.Backend.AR.Avatar
{
    public interface IAssetInstanceManager
    {
        /// <summary>
        /// Parts and default parts are both keyed by string, with a list per key. Presets come
        /// twice: as a flat list and as a string-keyed dictionary.
        /// </summary>
        Task InitAsync(Dictionary<string, List<PartDetailData>> parts,
                        Dictionary<string, List<AvatarPart>> defaultParts,
                        List<AvatarPresetData> presets,
                        Dictionary<string, AvatarPresetData> defaultPresets,
                        string assetBundleUrl, CancellationToken ct = default);
        void UpdateAssetsUnloadingStrategy();

        PartDetailData GetPartData(string category, string partId);
        AvatarPresetData GetPresetData(string presetId);

        IReadOnlyDictionary<string, AvatarPresetData> GetAllPresetsData();

        AvatarPart GetDefaultPart(string gender, string category);

        AvatarPresetData GetDefaultPreset(string gender);

        UserGender GetSetupGender(UserAvatarSetup setup);

        UserAvatarSetup ApplyForcedPreset(UserAvatarSetup setup, int presetId);

        /// <summary>
        /// The nullable male and female ids let a caller leave either one out. The other overload
        /// takes one plain int id.
        /// </summary>
        UserAvatarSetup ApplyForcedPreset(UserAvatarSetup setup, int? malePresetId, int? femalePresetId);

        UserAvatarSetup ApplyForcedRoadBike(UserAvatarSetup setup);

        Task<bool> LoadPrefabsAsync(UserAvatarSetup setup, bool allowFallback = true, CancellationToken ct = default);

        Task<bool> LoadDefaultPrefabsAsync(CancellationToken ct = default);

        Task LoadPresetsAsync(List<string> presetIDs, CancellationToken ct = default);

        Task<bool> DownloadPrefabsAsync(UserAvatarSetup setup, CancellationToken ct = default);

        Task<bool> DownloadDefaultPrefabsAsync(CancellationToken ct = default);

        Task DownloadPresetsAsync(List<string> presetIDs, CancellationToken ct = default);

        bool IsPrefabLoaded(string category, string partId);

        /// <summary>
        /// Try-pattern and synchronous: the bool says whether a part came back through the out
        /// parameter, unlike the awaited LoadPartAsync.
        /// </summary>
        bool TryLoadPart(string category, string partId, out GameObject part);

        /// <summary>
        /// The global:: prefix makes the name resolve from the root namespace, so a nested PeldaRia
        /// namespace under Sydenor.Backend.AR cannot capture it.
        /// </summary>
        Task SetupAvatarAsync(global::PeldaRia.AR.ARAvatarSetup avatarSetup, UserAvatarSetup setup, CancellationToken ct = default);

        (GameObject go, Color color) LoadDefaultPart(string gender, string category);

        /// <summary>
        /// Takes only an asset id, where LoadPartAsync needs a category and a part id.
        /// </summary>
        Task<GameObject> LoadPartAsyncWithAssetID(string assetId, CancellationToken ct = default);

        Task<GameObject> LoadPartAsync(string category, string partId, CancellationToken ct = default);

        List<PartDetailData> GetCategoryParts(string gender, string category);

        IEnumerable<string> GetCategories();

        void UnloadUnusedAssets();

        void ForceUnloadAll();
    }
}
