/*
 * App model of an event invitation, copied field by field from the BFF contract, with the invited
 * event wrapped in an EventOverview.
 */
using SoldeTia.Bff.Model.Response;
using Newtonsoft.Json;
using Sydenor.Backend.Event.Model;
using Sydenor.Backend.Sys;

namespace Sydenor.Backend.Event.Invitation.Model
{
    public class EventInvitation
    {
        public string Id { get; set; }

        public string FromFirebaseUid { get; set; }

        public string ToFirebaseUid { get; set; }

        public string State { get; set; }

        public EventOverview Event { get; set; }

        /// <summary>
        /// The container is dereferenced without a check, so null contract data throws a
        /// NullReferenceException. Any null handling for container.Event is left to EventOverview.
        /// </summary>
        public EventInvitation(EventInvitationContractData container)
        {
            Id = container.Id;
            FromFirebaseUid = container.FromFirebaseUid;
            ToFirebaseUid = container.ToFirebaseUid;
            State = container.State;
            Event = new EventOverview(container.Event);
        }
    }
}
