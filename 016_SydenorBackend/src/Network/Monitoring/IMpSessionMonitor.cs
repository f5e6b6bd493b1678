using System;
using System.Collections.Generic;
using MPCommon.Model;
using MPCommon.Monitoring;

namespace Sydenor.Backend.Network.Monitoring
{
    /// <summary>
    /// Monitor MP session
    /// </summary>
    public interface IMpSessionMonitor : IMpMonitor
    {
        /// <summary>
        /// Number of successful connects
        /// </summary>
        int SuccessfulConnectCount { get; }

        /// <summary>
        /// Number of abrupt disconnects
        /// </summary>
        int DisconnectCount { get; }

        /// <summary>
        /// Dictionary of MP disconnect reasons
        /// (ID to number how many times this disconnect type was present)
        /// </summary>
        Dictionary<DisconnectedReasonType, int> DisconnectReasons { get; }

        /// <summary>
        /// Max latency achieved in the session
        /// </summary>
        int MaxLatency { get; }

        /// <summary>
        /// Average latency during ride
        /// </summary>
        double AvgLatency { get; }

        /// <summary>
        /// Total offline time of the session
        /// </summary>
        TimeSpan TotalOfflineTime { get; }
    }
}
