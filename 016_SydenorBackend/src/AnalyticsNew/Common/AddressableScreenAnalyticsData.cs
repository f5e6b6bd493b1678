/*
 * Builds screen analytics data whose path is the address formatted with the "A" format specifier,
 * and keeps the address for later reading.
 */
using PeldaRia.Analytics.Common;
using PeldaRia.Analytics.Model;
using Sydenor.Backend.ContentProvider;

namespace Sydenor.Backend.AnalyticsNew.Common
{
    public class AddressableScreenAnalyticsData : BasicAddressableViewAnalyticsData, IScreenAnalyticsData
    {
        public AddressableScreenAnalyticsData(IAddressable address) : base(
            $"{address:A}",
            AnalyticsComponentType.Screen)
        {
            Address = address;
        }

        public IAddressable Address { get; }
    }
}
