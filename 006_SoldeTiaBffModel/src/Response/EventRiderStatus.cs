/*
 * Rider status in an event, implicitly 0 to 4; NotStarted is the default.
 */
using System;

namespace SoldeTia.Bff.Model.Response
{
    [Serializable]
    public enum EventRiderStatus
    {
        NotStarted,
        Active,
        Finished,
        NotFinished,
        Disqualified
    }
}
