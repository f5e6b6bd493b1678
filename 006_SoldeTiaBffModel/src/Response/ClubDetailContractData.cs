/*
 * Extends ClubContractData with a group user record, a join request and a nullable ClubPoints,
 * where null differs from zero.
 */
namespace SoldeTia.Bff.Model.Response
{
    using System;

    [Serializable]
    public class ClubDetailContractData : ClubContractData
    {
        public GroupUserContractData ClubUserData { get; set; }

        public GroupJoinRequestContractData ClubUserJoinRequest { get; set; }

        public int? ClubPoints { get; set; }
    }
}
