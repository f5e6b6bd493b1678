/*
 * Maps a training screen's activity type to a user status and the id of the content being ridden.
 */
using Sydenor.Backend.Activity.Model;
using Sydenor.Backend.Training.Settings;
using Sydenor.Backend.UserStatus.Model;

namespace Sydenor.UI.Utils;

public static class UserStatusUtils
{
    public static (UserStatusType userStatusType, string? id) GetTrainingActionData(TrainingScreenSettings settings)
    {
        // Multiscreen variants share their base type's status. Any unlisted training type falls
        // back to OffRide.
        UserStatusType userStatusType = settings.ActivityTrainingType switch
        {
            ActivityTrainingType.ROUTE or ActivityTrainingType.ROUTE_MULTISCREEN => UserStatusType.FreeRideOnRoute,
            ActivityTrainingType.WORKOUT or ActivityTrainingType.WORKOUT_MULTISCREEN or
            ActivityTrainingType.ACTIVITY_FONT or ActivityTrainingType.ACTIVITY_FONT_MULTISCREEN => UserStatusType
                .Workout,
            ActivityTrainingType.EVENT => UserStatusType.Event,
            ActivityTrainingType.GROUP_RIDE => UserStatusType.GroupRide,
            ActivityTrainingType.FREE_RIDE => UserStatusType.FreeRide,
            _ => UserStatusType.OffRide
        };

        // The id comes from the settings object that matches the status. A missing workout yields
        // null, while OffRide and other unmatched statuses yield an empty string.
        string? userStatusId = userStatusType switch
        {
            UserStatusType.FreeRideOnRoute or UserStatusType.RouteGuest => settings.Route.Id.ToString(),
            UserStatusType.Workout => settings.Workout?.Id.ToString(),
            UserStatusType.GroupRide => settings.GroupRide.Id,
            UserStatusType.Event => settings.EventData.Id,
            _ => string.Empty
        };

        return (userStatusType, userStatusId);
    }
}
