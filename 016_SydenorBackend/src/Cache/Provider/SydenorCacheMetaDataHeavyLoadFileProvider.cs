/*
 * Metadata file store for caches that change often. Each change hands a snapshot of the items to a
 * GroupLongRunningJobPipeline, which writes it with SaveOrUpdateFileInternal using the save
 * interval, one second unless set. WaitingForDone lets callers await the pipeline's pending work.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using NLog;
using PeldaRia.Logging;
using PeldaRia.Utils.Threading;

namespace Sydenor.Backend.Cache.Provider
{
    public class SydenorCacheMetaDataHeavyLoadFileProvider : BaseSydenorCacheMedaDataFileProvider
    {
        private static readonly TimeSpan DefaultSaveInterval = TimeSpan.FromSeconds(1);
        private readonly GroupLongRunningJobPipeline<List<ISydenorCacheItem>> savingPipeline;

        public SydenorCacheMetaDataHeavyLoadFileProvider(
            string source = null,
            List<ISydenorCacheItem> initItems = null,
            TimeSpan? customSaveInterval = null
        ) : base(source ?? string.Empty, initItems ?? new List<ISydenorCacheItem>())
        {
            this.savingPipeline = new GroupLongRunningJobPipeline<List<ISydenorCacheItem>>(
                (data) =>
                {
                    this.SaveOrUpdateFileInternal(data);
                    return Task.CompletedTask;
                },
                customSaveInterval ?? DefaultSaveInterval
            );
        }

        protected override void SaveOrUpdateFile()
        {
            // The snapshot is copied now, so changes to Items after this call do not alter what
            // the queued job writes.
            var list = Items.ToList();
            this.savingPipeline.Add(list);
        }

        public override async Task WaitingForDone()
        {
            await this.savingPipeline.WaitForDone().ConfigureAwait(false);
        }
    }
}
