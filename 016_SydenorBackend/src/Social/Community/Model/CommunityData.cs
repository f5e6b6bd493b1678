/*
 * Copies a community contract into an immutable model whose properties are all get-only and set
 * once in the constructor. Each field is taken over directly with no conversion.
 * CommunityDetailData builds on this class and adds the caller's membership. Labels keeps the same
 * array reference as the contract, so changes to that array show through here.
 */
using System;
using SoldeTia.Bff.Model.Response;

namespace Sydenor.Backend.Social.Community.Model {
    public class CommunityData {
        public string Id { get; }
        public string Name { get; }
        public string Description { get; }
        public string Tag { get; }
        public string LogoUrl { get; }
        public string CoverImageUrl { get; }
        public string[] Labels { get; }
        public GroupAccessLevel FeedAccessLevel { get; }
        public GroupApprovalStatus ApprovalStatus { get; }
        public DateTime CreatedAt { get; }
        public DateTime UpdatedAt { get; }
        public int MembersCount { get; }

        /// <summary>
        /// A null contract throws ArgumentNullException before any property is read, so every
        /// instance holds values from a real contract.
        /// </summary>
        public CommunityData(CommunityContractData contract) {
            if (contract == null) {
                throw new ArgumentNullException(nameof(contract));
            }

            Id = contract.Id;
            Name = contract.Name;
            Description = contract.Description;
            Tag = contract.Tag;
            LogoUrl = contract.LogoUrl;
            CoverImageUrl = contract.CoverImageUrl;
            Labels = contract.Labels;
            FeedAccessLevel = contract.FeedAccessLevel;
            ApprovalStatus = contract.ApprovalStatus;
            CreatedAt = contract.CreatedAt;
            UpdatedAt = contract.UpdatedAt;
            MembersCount = contract.MembersCount;
        }
    }
}
