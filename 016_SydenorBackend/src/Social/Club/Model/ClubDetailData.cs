using SoldeTia.Bff.Model.Response;
using Sydenor.Backend.Social.Model;

namespace Sydenor.Backend.Social.Club.Model {
    /// <summary>
    /// A club with the current user's membership, join request and points in it.
    /// </summary>
    public class ClubDetailData : ClubData {
        /// <summary>
        /// Null when the user is not a member.
        /// </summary>
        public GroupUserData ClubUserData { get; set; }

        /// <summary>
        /// Null when the user has no pending request or invitation.
        /// </summary>
        public GroupJoinRequestData ClubUserJoinRequest { get; set; }

        public int? ClubPoints { get; }

        public ClubDetailData(ClubDetailContractData contractData) : base(contractData) {
            ClubUserData = contractData.ClubUserData != null ? new GroupUserData(contractData.ClubUserData) : null;
            ClubUserJoinRequest = contractData.ClubUserJoinRequest != null
                ? new GroupJoinRequestData(contractData.ClubUserJoinRequest)
                : null;
            ClubPoints = contractData.ClubPoints;
        }
    }
}
