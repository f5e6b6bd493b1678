/*
 * Fetches the avatar manifest and asset bundles by id, and clears them; Init takes the bucket URL.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Sydenor.Backend.Avatar
{
    public interface IAvatarAssetManager
    {
        Task<string> GetManifestAsync(CancellationToken ct = default);
        Task<string> GetAssetBundleAsync(string id, CancellationToken ct = default);
        Task ClearAsync();
        void Init(string assetBundlesBucketUrl);
    }
}
