/*
 * Mutable copy of a user interaction request from the contract, with a helper that reads its
 * free-text State.
 */
using System;
using SoldeTia.Bff.Model.Response;
using Sydenor.Backend.ContentProvider.Model;

namespace Sydenor.Backend.Friend.Model
{
    public class UserInteractionRequestData
    {
        public DateTime CreatedAt { get; set; }
        public string State { get; set; }
        public string Type { get; set; }
        public string ToFirebaseUid { get;set; }
        public string FromFirebaseUid { get; set; }
        public string Id { get; set; }

        public UserInteractionRequestData(UserInteractionRequestContractData data) {
            this.CreatedAt = data.CreatedAt;
            this.State = data.State;
            this.Type = data.Type;
            this.ToFirebaseUid = data.ToFirebaseUid;
            this.FromFirebaseUid = data.FromFirebaseUid;
            this.Id = data.Id;
        }

        /// <summary>
        /// Matching ignores case, so "Accepted" and "ACCEPTED" both give Accepted; a null state or
        /// any other text, such as "cancelled", maps to NotSent.
        /// </summary>
        public FriendRequestState GetFriendRequestState() {
            return State?.ToLowerInvariant() switch {
                "pending" => FriendRequestState.Pending,
                "accepted" => FriendRequestState.Accepted,
                "declined" => FriendRequestState.Declined,
                _ => FriendRequestState.NotSent
            };
        }
    }
}
