/*
 * Declares a mapping from a local Guid to a server id string.
 */
using System;

namespace Sydenor.Backend.Activity
{
    public interface IActivityServerIdRegistry
    {
        public void Set(Guid localId, string serverId);
        public string GetServerId(Guid localId);
    }
}
