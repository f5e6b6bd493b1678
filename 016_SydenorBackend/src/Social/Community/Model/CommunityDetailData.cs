/*
 * Extends community data with the current user's membership record, which may be absent.
 */
using SoldeTia.Bff.Model.Response;
using Sydenor.Backend.Social.Model;

namespace Sydenor.Backend.Social.Community.Model {
    public class CommunityDetailData : CommunityData {
        public GroupUserData CommunityUserData { get; set; }

        /// <summary>
        /// The base constructor runs first and rejects a null contract, so the null check on
        /// CommunityUserData only covers a missing membership.
        /// </summary>
        public CommunityDetailData(CommunityDetailContractData contractData) : base(contractData) {
            CommunityUserData = contractData.CommunityUserData != null
                ? new GroupUserData(contractData.CommunityUserData)
                : null;
        }
    }
}
