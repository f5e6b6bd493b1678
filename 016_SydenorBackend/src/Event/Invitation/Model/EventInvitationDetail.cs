/*
 * Detailed app model of an invitation, copied from the BFF detail contract. The full event is
 * built as an EventDetail from the contract's wrapped event data.
 */
using SoldeTia.Bff.Model.Response;
using Sydenor.Backend.Event.Model;
using Sydenor.Backend.Sys;

namespace Sydenor.Backend.Event.Invitation.Model
{
    public class EventInvitationDetail
    {
        public string Id { get; set; }

        public string FromFirebaseUid { get; set; }

        public string FromUserName { get; set; }

        public string ToFirebaseUid { get; set; }

        public string State { get; set; }

        public EventDetail Event { get; set; }

        public EventInvitationDetail(EventInvitationDetailContractData container)
        {
            Id = container.Id;
            FromFirebaseUid = container.FromFirebaseUid;
            FromUserName = container.FromUserName;
            ToFirebaseUid = container.ToFirebaseUid;
            State = container.State;
            // EventDetail is the wrapper that EventsBffResponseDeserializer produces, so the event
            // data is reached through its Data property. A null wrapper throws here.
            Event = new EventDetail(container.EventDetail.Data);
        }
    }
}
