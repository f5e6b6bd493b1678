/*
 * Ride-next modes with explicit codes from 0 to 3, with ClubChallenge last.
 */
using System;

namespace SoldeTia.Bff.Model.Response
{
    [Serializable]
    public enum RideNextModeContractData
    {
        Ride = 0, // default

        Challenge = 1,

        RideLater = 2,

        ClubChallenge = 3
    }
}
