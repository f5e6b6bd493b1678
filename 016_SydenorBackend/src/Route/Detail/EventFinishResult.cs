/*
 * Wraps a list of per-user event finish results.
 */
using System.Collections.Generic;

namespace Sydenor.Backend.Route.Detail
{
    public class EventFinishResult
    {
        public List<UserEventFinishResult> UserResults { get; set; }
    }
}
