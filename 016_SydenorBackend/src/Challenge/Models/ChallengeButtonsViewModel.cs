/*
 * Copies the button-related fields of a challenge contract into read-only properties, and wraps
 * each segment contract in a ChallengeSegmentItem ordered by Finished.
 */
using SoldeTia.Bff.Model.Content.Response.Challenge;
using Sydenor.Backend.ContentProvider.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Sydenor.Backend.Challenge.Models
{
    public class ChallengeButtonsViewModel : IContentData
    {
        public string Id { get; }

        public DateTime StartDateTime { get; }

        public DateTime EndDateTime { get; }

        public bool IsSigned { get; }

        public bool IsCompleted { get; }

        public IReadOnlyList<ChallengeSegmentItem> ChallengeSegments { get; }

        public ChallengeButtonsViewModel(ChallengeButtonsViewModelContractData data)
        {
            // Rejects null before any field is read, so the assignments below never dereference a
            // null contract.
            if (data == null)
            {
                throw new ArgumentNullException(paramName: nameof(data), "Contract data cannot be null.");
            }

            Id = data.Id;
            StartDateTime = data.StartDateTime;
            EndDateTime = data.EndDateTime;
            IsSigned = data.IsSigned;
            IsCompleted = data.IsCompleted;
            // Null segments become an empty list. OrderBy is a stable sort, so segments with equal
            // Finished values keep their contract order.
            ChallengeSegments = data.ChallengeSegments == null ?
                                new List<ChallengeSegmentItem>().AsReadOnly() :
                                data.ChallengeSegments.Select(ch => new ChallengeSegmentItem(ch)).
                                OrderBy(ch => ch.Finished).ToList().AsReadOnly();
        }
    }
}
