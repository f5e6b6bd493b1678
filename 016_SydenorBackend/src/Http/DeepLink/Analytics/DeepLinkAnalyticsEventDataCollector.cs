/*
 * Builds the analytics event for a triggered deep link. Init stamps the event version, and then
 * the fluent With methods add the link name and a JSON copy of its query parameters, with
 * sensitive values replaced by a redaction marker.
 */
namespace Sydenor.Backend.Http.DeepLink.Analytics
{
    using System;
    using System.Collections.Generic;
    using JetBrains.Annotations;
    using global::PeldaRia.Analytics;
    using global::PeldaRia.Analytics.Common;
    using Sydenor.Backend.Http.DeepLink.Messages;
    using System.Text.Json;

    [UsedImplicitly]
    public class DeepLinkAnalyticsEventDataCollector : BaseGenericAnalyticsEventDataCollector
    {
        private const string EventVersion = "2-0-0";
        public const string RedactedValue = "[REDACTED]";

        public override string EventName => "deeplink_triggered";

        public override void Init(IAnalyticEventDataCollector eventDataCollector)
        {
            base.Init(eventDataCollector);
            DataCollector.WithVersion(EventVersion);
        }

        public DeepLinkAnalyticsEventDataCollector WithName(string deepLinkName)
        {
            DataCollector.WithParameterValue("deeplink_name", deepLinkName);
            return this;
        }

        public DeepLinkAnalyticsEventDataCollector WithParameters(
            IReadOnlyDictionary<string, string> parameters)
        {
            // Null or empty input adds no parameter at all, rather than an empty JSON object.
            if (parameters == null || parameters.Count == 0)
            {
                return this;
            }

            // Copying into a new dictionary leaves the caller's parameters unchanged.
            var sanitized = new Dictionary<string, string>(parameters.Count);
            foreach (var parameter in parameters)
            {
                // A value is redacted when its key contains a sensitive fragment or the value
                // parses as an absolute URI, so {"campaign-id":"5","auth-token":"x"} is sent as
                // {"campaign-id":"5","auth-token":"[REDACTED]"}.
                sanitized[parameter.Key] = BaseSydenorDeepLinkMessage.IsSensitiveValue(parameter.Key, parameter.Value)
                    ? RedactedValue
                    : parameter.Value;
            }

            DataCollector.WithParameterValue("deeplink_parameters", JsonSerializer.Serialize(sanitized));
            return this;
        }
    }
}
