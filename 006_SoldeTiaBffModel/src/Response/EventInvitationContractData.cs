/*
 * Invitation shapes: the list form embeds an event summary and a creation time, and the detail
 * form adds the sender's user name and wraps a full event detail with its type. State is a free
 * string in both, so no set of allowed values is enforced here.
 */
namespace SoldeTia.Bff.Model.Response
{
    using System;

    [Serializable]
    public class EventInvitationContractData
    {
        public string Id { get; set; }

        public string FromFirebaseUid { get; set; }

        public string ToFirebaseUid { get; set; }

        public string State { get; set; }

        public EventContractData Event { get; set; }

        public DateTime CreatedAt { get; set; }
    }

    [Serializable]
    public class EventInvitationDetailContractData
    {
        public string Id { get; set; }

        public string FromFirebaseUid { get; set; }

        public string FromUserName { get; set; }

        public string ToFirebaseUid { get; set; }

        public string State { get; set; }

        public EventDetailContractDataWrapper EventDetail { get; set; }
    }
}
