/*
 * Ride-next analytics actions; the values run 0 to 5, and AcceptRideAgain is set explicitly to 7,
 * leaving 6 unused.
 */
namespace Sydenor.UI.Training.Analytics
{
    public enum RideNextAnalyticsActionType
    {
        FailedToShowDialog,
        AcceptViaClick,
        AcceptViaPedalling,
        AcceptViaCompApp,
        DeclineViaClick,
        DeclineViaCompApp,
        AcceptRideAgain = 7
    }
}
