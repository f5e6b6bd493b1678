/*
 * Defines two data carriers for the activity upload flow. One is a media persistence request whose
 * server activity id can be filled in later. The other is a message announcing an activity's
 * upload state, with its local id, an optional server id and an optional route id.
 */
using System;
using System.Collections.Generic;

namespace Sydenor.Backend.Activity.Upload
{
    public class PersistMediaActivityInfo
    {
        /// <summary>
        /// Settable because a held request gets its server id assigned when the upload status
        /// message arrives.
        /// </summary>
        public string ActivityId { get; set; }
        public Guid ActivityLocalId { get; }
        public Guid ActivitySessionId { get; }
        public List<string> MediaNames { get; }
       
        public PersistMediaActivityInfo(
            string activityId, Guid activityLocalId, 
            Guid activitySessionId, List<string> mediaNames)
        {
            ActivityId = activityId;
            ActivityLocalId = activityLocalId;
            ActivitySessionId = activitySessionId;
            MediaNames = mediaNames;
        }
    }

    public class ActivityUploadStatusMessage
    {
        public Guid ActivityLocalId { get; }
        public string ActivityId { get; }
        public ActivityUploadState State { get; }
        public int? RouteId { get; }

        /// <summary>
        /// Leaves ActivityId and RouteId null.
        /// </summary>
        public ActivityUploadStatusMessage(Guid localId, ActivityUploadState state)
        {
            ActivityLocalId = localId;
            State = state;
        }

        public ActivityUploadStatusMessage(Guid localId, string globalId, ActivityUploadState state)
        {
            ActivityLocalId = localId;
            State = state;
            ActivityId = globalId;
        }

        /// <summary>
        /// Because routeId has a default, a call with three arguments binds to the shorter overload
        /// instead. C# prefers the candidate that omits no optional parameters.
        /// </summary>
        public ActivityUploadStatusMessage(Guid localId, string globalId, ActivityUploadState state,
            int? routeId = default)
        {
            ActivityLocalId = localId;
            ActivityId = globalId;
            State = state;
            RouteId = routeId;
        }
    }
}
