/*
 * View model for invitation buttons. It extends EventButtonsViewModel with the invitation id, the
 * session id and the inviting user's name, copied from the contract data.
 */
using System;
using SoldeTia.Bff.Model.Content.Response.Event;
using Sydenor.Backend.Event.Model;

namespace Sydenor.Backend.Event.Invitation.Model
{
    public class EventInvitationButtonsViewModel : EventButtonsViewModel
    {
        public string InvitationId { get; }
        public string SessionId { get; }
        public string FromUserName { get; }

        public EventInvitationButtonsViewModel(EventInvitationButtonsViewModelContractData data) : base(data)
        {
            // Null contract data is rejected with ArgumentNullException before any invitation
            // field is read here.
            if (data == null)
            {
                throw new ArgumentNullException(nameof(data), "Contract data cannot be null.");
            }

            InvitationId = data.InvitationId;
            SessionId = data.SessionId;
            FromUserName = data.FromUserName;
        }
    }
}
