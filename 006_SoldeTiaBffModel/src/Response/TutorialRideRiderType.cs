/*
 * Tutorial rider types, from Default at 0 to Triathlon at 4, all explicitly numbered.
 */
using System;

namespace SoldeTia.Bff.Model.Response
{
    [Serializable]
    public enum TutorialRideRiderType
    {
        Default = 0,
        Adventure = 1,
        Training = 2,
        Social = 3,
        Triathlon = 4
    }
}
