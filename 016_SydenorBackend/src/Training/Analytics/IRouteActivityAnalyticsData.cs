/*
 * Bundles the route training and ride conditions that the matching SendActivityCompletedAsync
 * overload needs: video availability, connection limitation, power ratio, drafting and tutorial
 * flags.
 */
using MPCommon.Messages;

namespace Sydenor.Backend.Training.Analytics
{
    public interface IRouteActivityAnalyticsData
    {
        public RouteTraining Training { get; }

        bool VideoAvailable { get; }

        ConnectionLimitationStatus ConnectionLimitation { get; }

        double GetPowerAvailableRatio();

        bool DraftingEnabled { get; }
        
        bool TutorialMode { get; }
    }
}
