using System;
using PeldaRia.Analytics.Model;

namespace PeldaRia.Analytics
{
    /// <summary>
    /// How a UI part is named in analytics: its path, the kind of part, and an id for this showing
    /// of it.
    /// </summary>
    public interface IAddressableViewAnalyticsData
    {
        string AnalyticPath { get; }

        Guid Id { get; }

        AnalyticsComponentType AnalyticViewType { get; }
    }
}
