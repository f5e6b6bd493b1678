/*
 * Builds display text for a friend's presence and reads titles and images from the content tile
 * attached to that presence. GetOnlineStateText turns the state into a localized label. Inside an
 * event, the event tile's type chooses between race, group-ride or generic wording. When offline,
 * the label is a relative "ago" text built from StateChangedAt. A joinable suffix is added when a
 * tile exists. GetImageUrl and GetTitle choose a property by tile type and throw
 * ArgumentOutOfRangeException for any other type.
 */
using System;
using Sydenor.Backend.Event.Model;
using Sydenor.Backend.ContentProvider.Model;
using Sydenor.Backend.Friend.Model;
using Sydenor.Backend.Route.Model;
using Sydenor.Backend.Translation;
using Sydenor.Backend.User.Model;
using Sydenor.Backend.Workout.ControlWorkout.Model;

namespace Sydenor.Backend.Friend
{
    public static class FriendExtensions
    {
        public static string GetOnlineStateText(this FriendOnlineStateData onlineState, bool useVerboseFormat = false)
        {
            var result = onlineState.State switch
            {
                UserOnlineState.Online => I18n.Get("FriendOnlineStateOnline"),
                UserOnlineState.InTraining => I18n.Get("FriendOnlineStateInRide"),
                UserOnlineState.InWorkout => I18n.Get("FriendOnlineStateInWorkout"),
                UserOnlineState.InEvent => onlineState.EntityTile?.GetEventType() switch
                {
                    EventType.Race => I18n.Get("FriendOnlineStateInRace"),
                    EventType.GroupRide => I18n.Get("FriendOnlineStateInGroupRide"),
                    _ => I18n.Get("FriendOnlineStateInEvent")
                },
                UserOnlineState.Offline =>
                    onlineState.StateChangedAt == default
                        ? I18n.Get("FriendOnlineStateOffline")
                        : GetOfflineDurationText(onlineState.StateChangedAt, useVerboseFormat),
                _ => I18n.Get("FriendOnlineStateOffline")
            };

            // The joinable suffix needs a tile as well as the flag, so a joinable state without
            // content reads like any other.
            if (onlineState.IsJoinable && onlineState.EntityTile != null)
            {
                result += $" - {I18n.Get("FriendOnlineStateJoinable")}";
            }

            return result;
        }

        private static string GetOfflineDurationText(DateTime stateChangedAt, bool useVerboseFormat = false)
        {
            // Elapsed time is measured from UtcNow, so StateChangedAt is expected in UTC.
            var elapsed = DateTime.UtcNow - stateChangedAt;

            string durationText;
            // Each unit is truncated to whole numbers: 50 hours shows 2 days, 90 minutes shows 1
            // hour, and 30 seconds shows 1 minute through the Math.Max floor.
            if (elapsed.TotalDays >= 1)
            {
                durationText = I18n.Get("PastTimeToTextDaysAgo", (int)elapsed.TotalDays);
            }
            else if (elapsed.TotalHours >= 1)
            {
                durationText = I18n.Get("PastTimeToTextHoursAgo", (int)elapsed.TotalHours);
            }
            else
            {
                var elapsedMinutes = Math.Max(1, (int)elapsed.TotalMinutes);
                durationText = I18n.Get("FriendOnlineStateOfflineMinutesAgo", elapsedMinutes);
            }

            // The verbose format prefixes the last-activity label; the short format returns the
            // duration text alone.
            return !useVerboseFormat ? durationText : $"{I18n.Get("FriendOnlineStateLastActivity")} {durationText}";
        }

        /// <summary>
        /// Route, event and control-workout tiles have images. A plain workout tile, though
        /// GetTitle accepts it, throws here.
        /// </summary>
        public static string GetImageUrl(this IContentData entityTile)
        {
            return entityTile switch
            {
                RouteTileViewModel routeTile => routeTile.Thumbnail,
                EventTileViewModel eventTile => eventTile.Thumbnail,
                ControlWorkoutTileViewModel controlWorkoutTile => controlWorkoutTile.ImageUrl,
                _ => throw new ArgumentOutOfRangeException(nameof(entityTile), entityTile, "Friend activity tile does not support image urls for this content type.")
            };
        }

        public static string GetTitle(this IContentData entityTile)
        {
            return entityTile switch
            {
                RouteTileViewModel routeTile => routeTile.Name,
                EventTileViewModel eventTile => eventTile.Title,
                Workout.Model.WorkoutTileViewModel workoutTile => workoutTile.Name,
                ControlWorkoutTileViewModel controlWorkoutTile => controlWorkoutTile.Name,
                _ => throw new ArgumentOutOfRangeException(nameof(entityTile), entityTile, "Friend activity tile does not support titles for this content type.")
            };
        }

        private static EventType? GetEventType(this IContentData entityTile)
        {
            return entityTile is EventTileViewModel eventTile ? eventTile.Type : null;
        }
    }
}
