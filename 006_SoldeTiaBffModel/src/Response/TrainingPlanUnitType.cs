/*
 * Training plan unit kinds; Workout, at 0, is the only member.
 */
using System;

namespace SoldeTia.Bff.Model.Response
{
    [Serializable]
    public enum TrainingPlanUnitType
    {
        Workout = 0
    }
}
