/*
 * Creates screen analytics data from a screen address. A dashboard address yields
 * screenType/activeTab, and any other address yields just the screen type's analytics value. The
 * public static overload falls back to the bare screen type when the path parameter is null or
 * empty, so it never ends a path with a trailing slash.
 */
using PeldaRia.Analytics;
using PeldaRia.Analytics.Common;
using PeldaRia.Analytics.Model;
using Sydenor.Backend.ContentProvider;

namespace Sydenor.Backend.AnalyticsNew.Common
{
    /// <summary>
    /// Do not use the class at all - each class should defined amd create its own analytics.
    /// </summary>
    [System.Obsolete("Do not use the class at all - each class should defined amd create its own analytics.")]
    public class ViewAnalyticDataFactory: IViewAnalyticDataFactory
    {
        public IAddressableViewAnalyticsData ScreenAnalyticsData(IScreenAddress address)
        {
            // The "as" cast gives null for any non-dashboard address, which then takes the plain
            // screen-type path.
            var dashboardAddress = address as DashboardScreenAddress;
            if (dashboardAddress != null)
                return CreateScreenAnalyticData(
                    dashboardAddress.ScreenType, dashboardAddress.ActiveTab.ToAnalyticValue());
            return CreateScreenAnalyticData(address.ScreenType);
        }

        public static IAddressableViewAnalyticsData CreateScreenAnalyticData(ScreenType screenType, string pathParameters)
        {
            // For example, a tab value "x" gives "<screen value>/x", while an empty or null value
            // gives just "<screen value>".
            if (!string.IsNullOrEmpty(pathParameters))
            {
                var data = new BasicAddressableViewAnalyticsData(
                    screenType.ToAnalyticValue() + "/" + pathParameters, 
                    AnalyticsComponentType.Screen);
                return data;    
            }
            return CreateScreenAnalyticData(screenType);
        }

        private static IAddressableViewAnalyticsData CreateScreenAnalyticData(ScreenType screenType)
        {
            return new BasicAddressableViewAnalyticsData(
                screenType.ToAnalyticValue(), 
                AnalyticsComponentType.Screen);
        }
    }
}
