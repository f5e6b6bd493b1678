using System;

namespace SoldeTia.Bff.Model.Response
{
    [Serializable]
    public enum ClubChallengeItemType
    {
        /// <summary>
        /// Unknown is 0 and is the unset value.
        /// </summary>
        Unknown = 0,
        Route = 1,
        Workout = 2,

        // Another name of Route (same value), as the app's code names it.
        ROUTE = Route,
    }
}
