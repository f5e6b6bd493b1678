namespace PeldaRia.Analytics.Common
{
    /// <summary>
    /// Analytics naming of a whole screen.
    /// </summary>
    public interface IScreenAnalyticsData : IAddressableViewAnalyticsData
    {
    }
}
