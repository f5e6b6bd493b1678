/*
 * Buffers timestamped samples of one metric series and ships them in batches through
 * IMetricSender. Subclasses feed Append from Update. Append drops samples too close to the
 * previous one and calls Send once the buffered span reaches sendInterval. Send clones the
 * template series, attaches the points and the current tags, and clears the buffer. It also runs
 * on Dispose and before tags change, so each batch carries the tags that were in effect while it
 * was recorded.
 */
using Sydenor.Backend.Logging.Datadog.V2.Model;
using Sydenor.Backend.Utils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Sydenor.Backend.Logging.Metrics.Common
{
    public abstract class BaseMetricDataCollector : IMetricDataCollector
    {
        private readonly MetricsSeriesData data;
        /// <summary>
        /// Keyed by Unix timestamp in seconds. SortedList.Add throws on a duplicate key, which the
        /// interval check in Append prevents while the clock moves forward.
        /// </summary>
        private readonly SortedList<long, MetricsSeriesPointsData> values;
        private readonly ILoggingMetadataManager tagsManager;
        private readonly IMetricSender metricSender;
        private readonly long minInterval;
        private readonly long sendInterval;

        private long first;
        private long last;

        public abstract void Update();

        public BaseMetricDataCollector(
            ILoggingMetadataManager metricTagsManager,
            IMetricSender metricDataSender,
            string name,
            MetricSeriesType type,
            TimeSpan minInterval,
            TimeSpan sendInterval,
            string unit = null)
        {
            tagsManager = metricTagsManager ?? throw new ArgumentNullException(nameof(metricTagsManager));
            metricSender = metricDataSender ?? throw new ArgumentNullException(nameof(metricDataSender));
            data = new MetricsSeriesData
            {
                Name = name,
                Type = (int)type,
                Unit = unit
            };
            values = new SortedList<long, MetricsSeriesPointsData>();
            // Both intervals are truncated to whole seconds; 1.5 s becomes 1.
            this.minInterval = (long)minInterval.TotalSeconds;
            this.sendInterval = (long)sendInterval.TotalSeconds;
            // Removing before adding keeps a single subscription of this instance's handler.
            tagsManager.BeforeTagsChanged -= TagsManagerOnBeforeTagsChanged;
            tagsManager.BeforeTagsChanged += TagsManagerOnBeforeTagsChanged;
        }

        public void Dispose()
        {
            Send();
        }

        private void TagsManagerOnBeforeTagsChanged(object sender, EventArgs e)
        {
            Send();
        }

        public void Append(double value)
        {
            long timestamp = DateTimeUtils.UnixTimestamp;
            // With last at 0, the first sample always passes. With minInterval 1, a sample 1 s
            // after the previous one gives runInterval 1 <= 1 and is dropped, so points are at
            // least 2 s apart.
            long runInterval = timestamp - last;
            if (runInterval <= minInterval) return;
            MetricsSeriesPointsData item = new MetricsSeriesPointsData
            {
                Timestamp = timestamp,
                Value = Math.Round(value,2)
            };
            values.Add(item.Timestamp, item);
            last = timestamp;
            // The first point of a batch fixes its start; a later point at least sendInterval
            // after it flushes the batch.
            if (values.Count == 1)
            {
                first = timestamp;
            }
            else if (last - first >= sendInterval)
            {
                Send();
            }
        }

        public void Send()
        {
            if (values.Count <= 0) return;
            MetricsSeriesData item = data.Clone();
            item.Points = values.Values.ToArray();
            item.Tags = tagsManager.GetCurrentTagsEnum();
            values.Clear();
            // Resetting last to 0 lets the next sample through regardless of minInterval.
            first = last = 0;
            metricSender.SendMetric(item);
        }
    }
}
