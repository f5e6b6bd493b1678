using System.Runtime.Serialization;

namespace Sydenor.Backend.Activity.Model
{
    public enum ActivityTrainingType
    {
        /// <summary>
        /// Numbers 3 and 8 are unused. Keep existing numbers fixed when adding types.
        /// </summary>
        [EnumMember(Value = "unknown")] Unspecified = 0,
        [EnumMember(Value = "freeride")] FreeRide = 1,
        [EnumMember(Value = "route")] Route = 2,
        [EnumMember(Value = "workout")] Workout = 4,
        [EnumMember(Value = "workoutFtpTest")] WorkoutFtpTest = 5,
        [EnumMember(Value = "race")] Race = 6,
        [EnumMember(Value = "groupRide")] GroupRide = 7,
        /// <summary>
        /// Serialized as "freeWorkout", not as its member name.
        /// </summary>
        [EnumMember(Value = "freeWorkout")] PowerControlWorkout = 9,
        [EnumMember(Value = "creatorPreview")] CreatorPreview = 10,
        [EnumMember(Value = "slopeControlWorkout")] SlopeControlWorkout = 11,
        /// <summary>
        /// Tutorial serializes as "route", the same string Route uses. The string alone cannot tell
        /// the two apart.
        /// </summary>
        [EnumMember(Value = "route")] Tutorial = 12,

        // The names the rider-status mapping uses for the same types.
        [EnumMember(Value = "route")] ROUTE = Route,
        [EnumMember(Value = "workout")] WORKOUT = Workout,
        [EnumMember(Value = "race")] EVENT = Race,
        [EnumMember(Value = "groupRide")] GROUP_RIDE = GroupRide,
        [EnumMember(Value = "freeride")] FREE_RIDE = FreeRide,

        // Multi-screen and activity-font variants the rider-status mapping knows; nothing in the
        // backend starts them.
        [EnumMember(Value = "routeMultiscreen")] ROUTE_MULTISCREEN = 13,
        [EnumMember(Value = "workoutMultiscreen")] WORKOUT_MULTISCREEN = 14,
        [EnumMember(Value = "activityFont")] ACTIVITY_FONT = 15,
        [EnumMember(Value = "activityFontMultiscreen")] ACTIVITY_FONT_MULTISCREEN = 16,

        // Types the free-meter and reverse-trial checks exclude; nothing in the backend starts them.
        [EnumMember(Value = "other")] Other = 17,
        [EnumMember(Value = "undefined")] Undefined = 18,
        [EnumMember(Value = "virtualRun")] VirtualRun = 19,
        [EnumMember(Value = "sectorVirtualRollerSport")] SectorVirtualRollerSport = 20,
        [EnumMember(Value = "spectator")] Spectator = 21,
        // The training screen's auto pause applies to it; nothing in the backend starts it.
        [EnumMember(Value = "hillIntervals")] HillIntervals = 22
    }
}
