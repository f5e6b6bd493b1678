/*
 * Holds the query options that the BFF data provider copies into its list request, with defaults
 * for the first page of 30 items and no status restriction. The static factories build common
 * presets through ChallengesQueryFilterBuilder, combining sets of statuses with the largest
 * possible day windows and, for two of them, a registration or completion flag.
 */
using SoldeTia.Bff.Model.Response;
using System.Collections.Generic;

namespace Sydenor.Backend.Challenge
{
    public class ChallengesQueryFilter
    {
        /// <summary>
        /// Starts empty and is filled by the builder's WithStatus. An empty list adds no status
        /// values to the request.
        /// </summary>
        public List<ChallengeContractStatus> Statuses { get; set; } = new List<ChallengeContractStatus>();

        public int? MaxDaysBefore { get; set; }

        public int? MaxDaysAfter { get; set; }

        /// <summary>
        /// The provider advances this by Limit after each page, so the value here is only the
        /// starting point.
        /// </summary>
        public int? Offset { get; set; } = 0;

        /// <summary>
        /// The page size for each BFF request. The provider pages until TotalCount is reached, so
        /// this does not cap the total number of results.
        /// </summary>
        public int? Limit { get; set; } = 30;

        public bool? IsCompleted { get; set; }

        public bool? IsSigned { get; set; }

        public OrderType? OrderByType { get; set; }

        public OrderDirection? OrderDirection { get; set; }

        /// <summary>
        /// All three statuses, NONE, ACTUAL and HISTORY, together with both day limits set to
        /// int.MaxValue, the largest value the fields can carry.
        /// </summary>
        public static ChallengesQueryFilter CreateAllChallengesFilter()
        {
            return new ChallengesQueryFilterBuilder()
                .WithStatus(ChallengeContractStatus.CHALLENGE_STATUS_NONE)
                .WithStatus(ChallengeContractStatus.CHALLENGE_STATUS_ACTUAL)
                .WithStatus(ChallengeContractStatus.CHALLENGE_STATUS_HISTORY)
                .WithMaxDaysBefore(int.MaxValue)
                .WithMaxDaysAfter(int.MaxValue)
                .Build();
        }

        /// <summary>
        /// Only the ACTUAL status, with the same widest day limits.
        /// </summary>
        public static ChallengesQueryFilter CreateOnlyRunningChallengesFilter()
        {
            return new ChallengesQueryFilterBuilder()
                .WithStatus(ChallengeContractStatus.CHALLENGE_STATUS_ACTUAL)
                .WithMaxDaysBefore(int.MaxValue)
                .WithMaxDaysAfter(int.MaxValue)
                .Build();
        }

        /// <summary>
        /// ACTUAL and NONE, without HISTORY.
        /// </summary>
        public static ChallengesQueryFilter CreateAllActualChallengesFilter()
        {
            return new ChallengesQueryFilterBuilder()
                .WithStatus(ChallengeContractStatus.CHALLENGE_STATUS_ACTUAL)
                .WithStatus(ChallengeContractStatus.CHALLENGE_STATUS_NONE)
                .WithMaxDaysBefore(int.MaxValue)
                .WithMaxDaysAfter(int.MaxValue)
                .Build();
        }

        /// <summary>
        /// The same statuses as the actual preset, plus IsSigned set to the given registration
        /// flag.
        /// </summary>
        public static ChallengesQueryFilter CreateAllActualChallengesWithRegistrationFilter(bool registered)
        {
            return new ChallengesQueryFilterBuilder()
                .WithStatus(ChallengeContractStatus.CHALLENGE_STATUS_ACTUAL)
                .WithStatus(ChallengeContractStatus.CHALLENGE_STATUS_NONE)
                .WithMaxDaysBefore(int.MaxValue)
                .WithMaxDaysAfter(int.MaxValue)
                .WithRegistration(registered)
                .Build();
        }

        /// <summary>
        /// The same statuses as the actual preset, plus IsCompleted set to the given completion
        /// flag.
        /// </summary>
        public static ChallengesQueryFilter CreateAllActualChallengesWithCompletionFilter(bool isCompleted)
        {
            return new ChallengesQueryFilterBuilder()
                .WithStatus(ChallengeContractStatus.CHALLENGE_STATUS_ACTUAL)
                .WithStatus(ChallengeContractStatus.CHALLENGE_STATUS_NONE)
                .WithMaxDaysBefore(int.MaxValue)
                .WithMaxDaysAfter(int.MaxValue)
                .WithCompletion(isCompleted)
                .Build();
        }
    }
}
