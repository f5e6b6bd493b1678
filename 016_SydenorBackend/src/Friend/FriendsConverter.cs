/*
 * Converts friend contract data from the backend model into the app's friend models. ToOnlineState
 * is the main path: it maps the state and entity-type enums, converts the entity tile through a
 * guarded step, then fills the event, route or workout id that matches the entity type. A null
 * input gives null instead of throwing, and a tile that fails to convert is logged and left out.
 */
using System;
using SoldeTia.Bff.Model.Response;
using Sydenor.Backend.Friend.Model;
using Sydenor.Backend.User;
using Sydenor.Backend.User.Model;
using Sydenor.Backend.Utils;
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.ContentProvider.Model;
using PeldaRia.Logging;
using NLog;
// ReSharper disable RedundantNameQualifier


namespace Sydenor.Backend.Friend {
    public static class FriendsConverter {
        private static readonly ILogger Log = SydenorLogger.GetLogger();

        /// <summary>
        /// A null level returns null, so a friend without a career level gets a null CareerLevel
        /// rather than an exception.
        /// </summary>
        public static FriendCareerLevelStateData ToCareerLevel(this CareerSubLevelContractData value)
        {
            if (value is null) {
                return null;
            }

            return new FriendCareerLevelStateData
            {
                Id = value.Id,
                Title = value.Title,
                BadgeUrl = value.BadgeUrl,
            };
        }
        public static FriendOnlineStateData ToOnlineState(this FriendOnlineStateContractData value)
        {
            if (value is null) {
                return null;
            }

            var state = new FriendOnlineStateData
            {
                State = value.State.ToOnlineStateType(),
                EntityType = value.EntityType.ToEntityType(),
                EntityTitle = value.EntityTitle,
                EntityImageUrl = value.EntityImageUrl,
                EntityTile = value.EntityTile.ToContentDataSafe(),
                IsJoinable = value.IsJoinable,
                StateChangedAt = value.StateChangedAt,
            };

            // For events the entity id stays a string, and the route id comes from its own
            // contract field, so an event can carry both ids.
            if (state.EntityType is FriendOnlineStateEntityType.Event) {
                state.EventId = value.EntityId;
                state.RouteId = value.EntityRouteId;
            }

            // Route and workout ids arrive as strings; one that doesn't parse as an int, such as
            // "abc", leaves the id null and doesn't stop the rest of the conversion.
            if (state.EntityType is FriendOnlineStateEntityType.Route && int.TryParse(value.EntityId, out var routeId)) {
                state.RouteId = routeId;
            }

            if (state.EntityType is FriendOnlineStateEntityType.Workout && int.TryParse(value.EntityId, out var workoutId)) {
                state.WorkoutId = workoutId;
            }

            return state;
        }

        /// <summary>
        /// Returns null when there is no tile or its Data is missing, without calling the
        /// converter.
        /// </summary>
        private static IContentData ToContentDataSafe(this SoldeTia.Bff.Model.Content.ContentContractData value)
        {
            if (value?.Data == null) {
                return null;
            }

            // Any exception from the conversion is logged as a warning with the entity type and
            // swallowed, so one bad tile still lets the friend's online state be built, just
            // without EntityTile.
            try {
                return value.ToContentData();
            } catch (Exception ex) {
                Log.Warn(ex, "Friend entity tile could not be converted [EntityType: {EntityType}]", value.EntityType);
                return null;
            }
        }
        /// <summary>
        /// Any contract value not listed falls back to Unknown instead of throwing.
        /// </summary>
        private static FriendOnlineStateEntityType ToEntityType(this FriendOnlineStateEntityTypeContractData value) {
            return value switch {
                FriendOnlineStateEntityTypeContractData.None => FriendOnlineStateEntityType.None,
                FriendOnlineStateEntityTypeContractData.Route => FriendOnlineStateEntityType.Route,
                FriendOnlineStateEntityTypeContractData.Event => FriendOnlineStateEntityType.Event,
                FriendOnlineStateEntityTypeContractData.Workout => FriendOnlineStateEntityType.Workout,
                FriendOnlineStateEntityTypeContractData.Unknown => FriendOnlineStateEntityType.Unknown,
                _ => FriendOnlineStateEntityType.Unknown
            };
        }

        /// <summary>
        /// Same fallback: an unlisted state becomes Unknown, which FriendTileContainer treats as
        /// online.
        /// </summary>
        private static UserOnlineState ToOnlineStateType(this FriendOnlineStateTypeContractData value)
        {
            return value switch {
                FriendOnlineStateTypeContractData.Offline => UserOnlineState.Offline,
                FriendOnlineStateTypeContractData.Online => UserOnlineState.Online,
                FriendOnlineStateTypeContractData.InTraining => UserOnlineState.InTraining,
                FriendOnlineStateTypeContractData.InEvent => UserOnlineState.InEvent,
                FriendOnlineStateTypeContractData.InWorkout => UserOnlineState.InWorkout,
                FriendOnlineStateTypeContractData.Unknown => UserOnlineState.Unknown,
                _ => UserOnlineState.Unknown
            };
        }
    }
}
