/*
 * Training plan session states: Active is 0, Completed 1, Cancelled 2.
 */
using System;

namespace SoldeTia.Bff.Model.Response
{
    [Serializable]
    public enum TrainingPlanSessionState
    {
        Active = 0,
        Completed = 1,
        Cancelled = 2
    }
}
