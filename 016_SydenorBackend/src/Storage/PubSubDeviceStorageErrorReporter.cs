/*
 * Turns out-of-storage exceptions into a DeviceStorageFullMessage, published on the UI thread
 * through the event aggregator. TryReport returns true only when it recognised and published such
 * an error; any other exception gives false, so the caller keeps handling it.
 */
using System;
using Caliburn.Micro;
using Sydenor.Backend.Utils.IO;

namespace Sydenor.Backend.Storage
{
    public class PubSubDeviceStorageErrorReporter : IDeviceStorageErrorReporter
    {
        private readonly IEventAggregator eventAggregator;

        public PubSubDeviceStorageErrorReporter(IEventAggregator eventAggregator)
        {
            this.eventAggregator = eventAggregator;
        }

        public bool TryReport(Exception exception)
        {
            if (!StorageErrorUtils.IsOutOfStorage(exception)) return false;

            eventAggregator.BeginPublishOnUIThread(new DeviceStorageFullMessage());

            return true;
        }
    }
}
