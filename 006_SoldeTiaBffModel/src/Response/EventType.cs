/*
 * Event kinds: Race, 0 and the default, or GroupRide, 1.
 */
using System;

namespace SoldeTia.Bff.Model.Response
{
    [Serializable]
    public enum EventType
    {
        Race = 0,
        GroupRide = 1
    }
}
