/*
 * Defines remote media storage for publishing files, listing media URLs and persisting selections.
 * T is contravariant, so a storage for BaseSharedMediaInfo can serve where a storage for a derived
 * type is expected.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Sydenor.Backend.Activity.Upload;
using Sydenor.Backend.Network.Storage.Model;

namespace Sydenor.Backend.Network.Storage
{
    public interface IRemoteStorage<in T> where T : BaseSharedMediaInfo
    {
        Task PublishAsync(T fileItem);
        Task<List<RemoteStorageMediaInfo>> GetMediaUrls(string activitySessionId);
        Task PersistSelected(PersistMediaActivityInfo persistMediaInfo);
    }
}
