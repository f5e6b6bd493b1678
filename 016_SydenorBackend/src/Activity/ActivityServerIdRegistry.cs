/*
 * Maps local activity IDs to server IDs in a concurrent dictionary held in memory; Set overwrites
 * any earlier ID, and unknown IDs return null.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace Sydenor.Backend.Activity
{
    public class ActivityServerIdRegistry : IActivityServerIdRegistry
    {
        private readonly ConcurrentDictionary<Guid, string> localIdToServerId = new();

        public void Set(Guid localId, string serverId)
        {
            localIdToServerId[localId] = serverId;
        }

        public string? GetServerId(Guid localId)
        {
            return localIdToServerId.GetValueOrDefault(localId);
        }
    }
}
