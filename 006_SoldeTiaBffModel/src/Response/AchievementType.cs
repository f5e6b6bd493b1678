using System;

namespace SoldeTia.Bff.Model.Response
{
    /// <summary>
    /// Type of achievement reward
    /// </summary>
    public enum AchievementType
    {
        /// <summary>
        /// Unknown is 0, so an unset value stays distinguishable from a real type.
        /// </summary>
        Unknown = 0,        
        Distance = 1,
        Elevation = 2,
        Duration = 3,
        Calories = 4,
        CountriesVisited = 5,
        WorkoutsCompleted = 6,
        Sessions = 7,
        DeviceDays = 8,

        // Other names of the types above (same values), as the app's code names them.
        Climb = Elevation,
        Kcal = Calories,
        Time = Duration,
    }
}
