/*
 * Copies a club contract's base fields into read-only properties once, at construction.
 * ClubDetailData passes its own contract through this constructor, so a new shared field has to be
 * copied here to reach both types.
 */
using System;
using SoldeTia.Bff.Model.Response;

namespace Sydenor.Backend.Social.Club.Model {
    /// <summary>
    /// Base club fields shared with ClubDetailData.
    /// </summary>
    public class ClubData {
        public string Id { get; }
        public string Name { get; }
        public string Tag { get; }
        public string Description { get; }
        public string LogoUrl { get; }
        public int MembersCount { get; }
        public GroupRestrictionType RestrictionType { get; }
        public GroupApprovalStatus ApprovalStatus { get; }

        public ClubData(ClubContractData contract) {
            // A null contract throws here, before any field is read; ClubDetailData reads its
            // contract only after this base call, so it is covered by the same check.
            if (contract == null) {
                throw new ArgumentNullException(nameof(contract));
            }

            Id = contract.Id;
            Name = contract.Name;
            Tag = contract.Tag;
            Description = contract.Description;
            LogoUrl = contract.LogoUrl;
            MembersCount = contract.MembersCount;
            RestrictionType = contract.RestrictionType;
            ApprovalStatus = contract.ApprovalStatus;
        }
    }
}
