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
        ROUTE = Route,
        WORKOUT = Workout,
        EVENT = Race,
        GROUP_RIDE = GroupRide,
        FREE_RIDE = FreeRide,

        // Multi-screen and activity-font variants the rider-status mapping knows; nothing in the
        // backend starts them.
        ROUTE_MULTISCREEN = 13,
        WORKOUT_MULTISCREEN = 14,
        ACTIVITY_FONT = 15,
        ACTIVITY_FONT_MULTISCREEN = 16,

        // Types the free-meter and reverse-trial checks exclude; nothing in the backend starts them.
        Other = 17,
        Undefined = 18,
        VirtualRun = 19,
        SectorVirtualRollerSport = 20,
        Spectator = 21
    }
}
