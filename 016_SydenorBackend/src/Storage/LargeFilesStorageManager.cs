/*
 * StorageManager variant whose InitDir uses the configured large-data directory; everything else
 * comes from the base class.
 */
using JetBrains.Annotations;
using Sydenor.Backend.Logging.Metrics;
using Sydenor.Backend.Settings;

namespace Sydenor.Backend.Storage
{
    [UsedImplicitly]
    public class LargeFilesStorageManager : StorageManager
    {
        public LargeFilesStorageManager(IMetricManager metricManager) : base(metricManager)
        {
        }

        protected override void InitDir()
        {
            this.dir = AppConfig.Storage.LargeDataDir;
        }
	}
}
