/*
 * Loading-screen content per training kind; Unknown is 0, the default value.
 */
namespace Sydenor.Backend.LoadingScreens
{
    public enum TrainingLoadingScreenContentType
    {
        Unknown,
        Tutorial,
        Spectate,
        Workout,
        JustRide,
        Event
    }
}
