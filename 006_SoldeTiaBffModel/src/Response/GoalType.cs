namespace SoldeTia.Bff.Model.Response
{
    /// <summary>
    /// Types of goals for completing challenges
    /// </summary>
    public enum GoalType
    {
        /// <summary>
        /// Distance is 0 and so is the default value.
        /// </summary>
        Distance = 0,
        Elevation = 1,       // Ascent
        WorkoutCount = 2,

        // Other names of the types above (same values), as the app's code names them.
        DISTANCE = Distance,
        ELEVATION = Elevation,
        WORKOUT = WorkoutCount,
    }
}
