namespace PeldaRia.Analytics
{
    /// <summary>
    /// A UI part that has an analytics name; views below it report under it.
    /// </summary>
    public interface IAddressableAnalyticView
    {
        IAddressableViewAnalyticsData AnalyticPath { get; }
    }
}
