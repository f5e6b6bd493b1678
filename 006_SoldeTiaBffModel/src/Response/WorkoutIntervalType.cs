/*
 * Interval kinds from None at 0 to FreeRide at 3, with Unknown at 99.
 */
using System;

namespace SoldeTia.Bff.Model.Response
{
    [Serializable]
    public enum WorkoutIntervalType
    {
        None = 0,
        Constant = 1,
        Ramp = 2,
        FreeRide = 3,
        Unknown = 99
    }
}
