/*
 * Extends CommunityContractData with one GroupUserContractData record, null until assigned.
 */
namespace SoldeTia.Bff.Model.Response
{
    using System;

    [Serializable]
    public class CommunityDetailContractData : CommunityContractData
    {
        public GroupUserContractData CommunityUserData { get; set; }
    }
}
