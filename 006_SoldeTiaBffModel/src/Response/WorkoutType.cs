/*
 * Workout kinds with explicit codes: Workout 0, RampTest 1, FtpTest20Minutes 2.
 */
using System;

namespace SoldeTia.Bff.Model.Response
{
    [Serializable]
    public enum WorkoutType
	{
        Workout = 0,
        
        RampTest = 1,
        
        FtpTest20Minutes = 2
    }
}
