/*
 * Tutorial ride entity kinds, implicitly numbered: Route is 0 and Workout is 1.
 */
using System;

namespace SoldeTia.Bff.Model.Response
{
    // Copied from Services.Trainings
    [Serializable]
    public enum TutorialRideEntityType
    {
        Route,

        Workout
    }
}
