/*
 * Workout access: Private, 0 and the default, or Public, 1.
 */
using System;

namespace SoldeTia.Bff.Model.Response
{
    [Serializable]
    public enum WorkoutAccess
    {
        Private = 0,
        Public = 1
    }
}
