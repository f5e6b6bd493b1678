/*
 * Carries one key's add-or-update request, tagged AddOrUpdateItem, in one of two forms: a ready
 * value in Data or an async update function in UpdateFnc. HasUpdateFnc tells the two apart.
 */
using System;
using Sydenor.Backend.Logging.Metrics;
using Sydenor.Backend.Logging.Metrics.Common;

namespace Sydenor.Backend.Cache.Model
{
    /// <summary>
    /// Stores a value, given as such or made by an update function from the current value.
    /// </summary>
    internal class AddOrUpdateCacheManipulation<K, T> : CacheManipulation<K> where K : ISydenorCacheKey
    {
        /// <summary>
        /// Data is stored as given, even null or default. UpdateFnc stays null, so HasUpdateFnc is
        /// false.
        /// </summary>
        public AddOrUpdateCacheManipulation(K id, T data, IIntervalDurationLogScope durationMetrics)
            : base(CacheManipulationType.AddOrUpdateItem, durationMetrics, id)
        {
            Data = data;
        }

        public AddOrUpdateCacheManipulation(K id, Func<T, System.Threading.Tasks.Task<T>> updateFnc, IIntervalDurationLogScope durationMetrics)
            : base(CacheManipulationType.AddOrUpdateItem, durationMetrics, id)
        {
            // A null function is rejected here, since it would otherwise look like the value form
            // with a default Data.
            UpdateFnc = updateFnc ?? throw new ArgumentNullException(nameof(updateFnc));
        }

        public T Data { get; }

        public Func<T, System.Threading.Tasks.Task<T>> UpdateFnc { get; }

        public bool HasUpdateFnc => UpdateFnc != null;
    }
}
