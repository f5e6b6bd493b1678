/*
 * Carries an activity's identifiers together with the names of its media. The two Guids and the
 * list reference are fixed at construction, while ActivityId stays settable afterwards.
 */
using System;
using System.Collections.Generic;

namespace Sydenor.Backend.Snapshots.Model
{
    public class PersistMediaActivityInfo
    {
        public string ActivityId { get; set; }
        public Guid ActivityLocalId { get; }
        public Guid ActivitySessionId { get; }
        
        public List<string> MediaNames { get; }

        public PersistMediaActivityInfo(string activityId, Guid activityLocalId, Guid activitySessionId, List<string> mediaNames)
        {
            ActivityId = activityId;
            ActivityLocalId = activityLocalId;
            ActivitySessionId = activitySessionId;
            MediaNames = mediaNames;
        }
    }
}
