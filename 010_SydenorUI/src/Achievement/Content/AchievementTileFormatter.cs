/*
 * Wraps one achievement tile view model and hands out formatter objects for its coin and
 * achievement-point rewards and for the done and locked states.
 */
using Sydenor.Backend.Achievement.Model;
using Sydenor.UI.Common.Formatting;
using static Sydenor.UI.Common.Formatting.ApiBaseFormatters;

namespace Sydenor.UI.Achievement.Content
{
    public class AchievementTileFormatter
    {
        private readonly AchievementTileViewModel data;
        
        public AchievementTileFormatter(AchievementTileViewModel data)
        {
            this.data = data;
        }

        /// <summary>
        /// Each access builds a new formatter from the model's current value; nothing is cached.
        /// </summary>
        public ApiBaseFormatter Coins => new Coins(data.CoinsForCompletion);
        public ApiBaseFormatter AchievementPoints => new Points(data.AchievementPointsForCompletion);
        
        public ApiBaseFormatter Done => new Done();
        public ApiBaseFormatter Locked => new Locked();
    }
}
