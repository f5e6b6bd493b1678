/*
 * Wraps one challenge and exposes formatters for its rider count, segment count, experience, coins
 * and progress. Every property access builds a new formatter from the current data.
 */
using Sydenor.Backend.Challenge.Models;
using Sydenor.UI.Common.Formatting;
using static Sydenor.UI.Common.Formatting.ApiBaseFormatters;

namespace Sydenor.UI.Challenge.Content
{
    public class ChallengeFormatter
    {
        private readonly ChallengeItem data;

        public ChallengeFormatter(ChallengeItem data)
        {
            this.data = data;
        }

        public ApiBaseFormatter JoinedRiders => new RegisteredUsers(data.RacersCount);
        public ApiBaseFormatter SegmentCount => new SegmentCount(data.ChallengeSegments.Count);
        public ApiBaseFormatter Experience => new Experience(data.Experience);
        /// <summary>
        /// The coins formatter is hidden unless the challenge awards more than zero coins.
        /// </summary>
        public Coins Coins => new Coins(data.Coins) { ShouldShow = data.Coins > 0 };
        public ApiBaseFormatter Progress => new ChallengeProgress(data);
    }
}
