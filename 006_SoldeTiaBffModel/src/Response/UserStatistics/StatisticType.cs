namespace SoldeTia.Bff.Model.Response.UserStatistics
{
    public enum StatisticType
    {
        /// <summary>
        /// Implicit 0 to 7. Inserting a member renumbers every later one.
        /// </summary>
        Distance = 0,
        Ascent,
        Duration,
        Energy,
        Power,
        Speed,
        Count,
        BurnedCalories,

        // Other names of the types above (same values), as the app's code names them.
        Climb = Ascent,
        AveragePower = Power,
        AverageSpeed = Speed,
        Activities = Count,
        Calories = BurnedCalories,
    }
}
