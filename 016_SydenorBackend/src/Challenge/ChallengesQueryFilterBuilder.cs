/*
 * Builds a ChallengesQueryFilter with chained calls, where each With method changes one filter
 * instance and returns the builder so that calls can be chained.
 */
using SoldeTia.Bff.Model.Response;

namespace Sydenor.Backend.Challenge
{
    public class ChallengesQueryFilterBuilder
    {
        /// <summary>
        /// Build hands back this same instance, so any With call made after Build also changes the
        /// filter that was already returned.
        /// </summary>
        private readonly ChallengesQueryFilter filter;

        public ChallengesQueryFilterBuilder()
        {
            filter = new ChallengesQueryFilter();
        }

        public ChallengesQueryFilter Build()
        {
            return filter;
        }

        public ChallengesQueryFilterBuilder WithStatus(ChallengeContractStatus status)
        {
            // Adds to the list without checking, so calling WithStatus twice with one status puts
            // it in the list twice.
            filter.Statuses.Add(status);

            return this;
        }

        public ChallengesQueryFilterBuilder WithMaxDaysBefore(int? maxDaysBefore)
        {
            filter.MaxDaysBefore = maxDaysBefore;
            return this;
        }

        public ChallengesQueryFilterBuilder WithMaxDaysAfter(int? maxDaysAfter)
        {
            filter.MaxDaysAfter = maxDaysAfter;
            return this;
        }

        public ChallengesQueryFilterBuilder WithCompletion(bool? isCompleted)
        {
            filter.IsCompleted = isCompleted;
            return this;
        }

        public ChallengesQueryFilterBuilder WithRegistration(bool? isSigned)
        {
            filter.IsSigned = isSigned;
            return this;
        }
    }
}
