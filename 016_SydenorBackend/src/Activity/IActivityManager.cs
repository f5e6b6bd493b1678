/*
 * Declares activity upload and bookkeeping and extends ICachedData. An upload of a training
 * activity returns a server id string. A reupload takes only the local Guid. Save is asynchronous.
 * The server id and upload state are looked up synchronously by local Guid.
 */
using Sydenor.Backend.Activity.Model;
using Sydenor.Backend.Utils;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Sydenor.Backend.Activity
{
    public interface IActivityManager : ICachedData
    {
        /// <summary>
        /// Заливает сессию на сервер
        /// </summary>
        /// <returns> serverId</returns>

        public Task<string> UploadActivityAsync(ITrainingActivity trainingActivity, CancellationToken ct);

        public Task<string> TryReuploadActivityAsync(Guid localId, CancellationToken ct);

        public Task SaveAsync(ITrainingActivity activity, CancellationToken ct = default);

        public string GetServerId(Guid localId);

        public ActivityUploadState GetActivityUploadState(Guid localId);
    }
}
