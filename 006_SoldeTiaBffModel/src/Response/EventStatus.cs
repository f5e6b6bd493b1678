/*
 * Event statuses with explicit codes, from Upcoming at 0 to Finished at 3.
 */
using System;

namespace SoldeTia.Bff.Model.Response
{
    [Serializable]
    public enum EventStatus
    {
        Upcoming = 0,
        WarmUp = 1,
        Active = 2,
        Finished = 3
    }
}
