using System;
using PeldaRia.Analytics.Model;

namespace PeldaRia.Analytics.Common
{
    /// <summary>
    /// Analytics naming of a UI part, with a new id for each instance.
    /// </summary>
    public class BasicAddressableViewAnalyticsData : IAddressableViewAnalyticsData
    {
        public BasicAddressableViewAnalyticsData(string analyticPath, AnalyticsComponentType analyticViewType)
        {
            AnalyticPath = analyticPath;
            AnalyticViewType = analyticViewType;
        }

        public string AnalyticPath { get; }

        public Guid Id { get; } = Guid.NewGuid();

        public AnalyticsComponentType AnalyticViewType { get; }
    }
}
