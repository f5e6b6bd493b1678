/*
 * Event connection limits, from NoLimit at 0 to OutgoingIncomingLimit at 2.
 */
using System;

namespace SoldeTia.Bff.Model.Response
{
    [Serializable]
    public enum EventConnectionLimitationStatus
    {
        NoLimit = 0,
        OutgoingLimit,
        OutgoingIncomingLimit
    }
}
