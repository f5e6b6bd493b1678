using System;

namespace SoldeTia.Bff.Model.Response
{
    [Serializable]
    public enum LoadingScreenTrainingType
    {
        /// <summary>
        /// Unknown is 0. The other values are explicit, from 1 to 7.
        /// </summary>
        Unknown = 0,
        Tutorial = 1,
        Spectate = 2,
        Workout = 3,
        TimeTrial = 4,
        JustRide = 5,
        Event = 6,
        SmartRide = 7,

        // Another name of JustRide (same value), as the app's code names it.
        JustDrive = JustRide,
    }
}
