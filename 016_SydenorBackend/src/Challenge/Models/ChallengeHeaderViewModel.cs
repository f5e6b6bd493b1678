/*
 * Copies the header fields of a challenge contract into read-only properties and wraps the
 * segments as ChallengeSegmentItem, ordered by Finished. It also rebuilds a ChallengeContractData
 * from the same values and wraps it in a ChallengeItem, so that code which takes a ChallengeItem
 * can work from header data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SoldeTia.Bff.Model.Content.Response.Challenge;
using SoldeTia.Bff.Model.Response;
using Sydenor.Backend.ContentProvider.Model;

namespace Sydenor.Backend.Challenge.Models
{
    public class ChallengeHeaderViewModel : IContentData
    {
        public string Title { get; }

        public string? Description { get; }

        public string? LogoUrl { get; }

        public bool IsSigned { get; }

        public bool IsCompleted { get; }

        public DateTime StartDateTime { get; }

        public DateTime EndDateTime { get; }

        public int RegisteredCount { get; }

        public int Experience { get; }

        public int Coins { get; }

        public RewardAvatarPartContractData PartRewardsPreview { get; }

        public IReadOnlyList<ChallengeSegmentItem> ChallengeSegments { get; }

        public bool IsCombo { get; }

        /// <summary>
        /// The same challenge as an item, as the time texts and formatters take it.
        /// </summary>
        public ChallengeItem Data { get; }

        public ChallengeHeaderViewModel(ChallengeHeaderViewModelContractData data)
        {
            if (data == null)
            {
                // A null contract is rejected before any field is read.
                throw new ArgumentNullException(paramName: nameof(data), "Contract data cannot be null.");
            }

            Title = data.Title;
            Description = data.Description;
            LogoUrl = data.LogoUrl;
            IsSigned = data.IsSigned;
            IsCompleted = data.IsCompleted;
            StartDateTime = data.StartDateTime;
            EndDateTime = data.EndDateTime;
            RegisteredCount = data.RegisteredCount;
            Experience = data.Experience;
            Coins = data.Coins;
            PartRewardsPreview = data.PartRewardsPreview;
            IsCombo = data.IsCombo;
            // Null segments become an empty list. The stable OrderBy keeps the contract order
            // among segments with equal Finished values.
            ChallengeSegments = data.ChallengeSegments == null ?
                                new List<ChallengeSegmentItem>().AsReadOnly() :
                                data.ChallengeSegments.Select(ch => new ChallengeSegmentItem(ch)).
                                OrderBy(ch => ch.Finished).ToList().AsReadOnly();
            // Only the fields listed here are set on the rebuilt contract, and every other field
            // keeps its default. That includes the signed and completed flags, which are copied to
            // this view model but not into Data.
            Data = new ChallengeItem(new ChallengeContractData
            {
                StartDateTime = data.StartDateTime,
                EndDateTime = data.EndDateTime,
                Title = data.Title,
                Description = data.Description,
                Logo = data.LogoUrl,
                RegisteredCount = data.RegisteredCount,
                Coins = data.Coins,
                Experience = data.Experience,
                ChallengeSegments = data.ChallengeSegments ?? new List<ChallengeContractSegmentItemData>()
            });
        }
    }
}
