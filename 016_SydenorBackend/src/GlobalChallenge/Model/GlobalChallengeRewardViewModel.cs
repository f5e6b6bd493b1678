/*
 * Plain settable reward models: a reward whose coin and experience amounts stay null when not set,
 * and its parts, each with a title, icon URL or path and category.
 */
using System.Collections.Generic;

namespace Sydenor.Backend.GlobalChallenge.Model
{
    public class GlobalChallengeRewardViewModel
    {
        public string LogoUrl { get; set; }

        public string Title { get; set; }

        public string Message { get; set; }
        
        public int? Coins { get; set; }

        public int? Experience { get; set; }
        
        public string BadgeUrl { get; set; }

        /// <summary>
        /// Starts as an empty list so parts can be added without a null check.
        /// </summary>
        public List<GlobalChallengeRewardPartViewModel> Parts { get; set; } = new List<GlobalChallengeRewardPartViewModel>();
    }

    public class GlobalChallengeRewardPartViewModel
    {
        public string PartTitle { get; set; }

        public string PartIconUrl { get; set; }
        
        public string PartIconPath { get; set; }

        public string PartCategory { get; set; }
    }
}
