using Sydenor.Backend.Translation;

namespace Sydenor.UI.Common.Formatting
{
    /// <summary>
    /// The club challenge tile's figures.
    /// </summary>
    public static partial class ApiBaseFormatters
    {
        /// <summary>
        /// A count of routes the club's members have picked.
        /// </summary>
        public class LockedRoutes : ApiValueFormatter
        {
            public LockedRoutes(int value)
                : base(value, null, "Images/Design3/icon-route")
            {
            }
        }

        /// <summary>
        /// A count of routes the club's members have finished.
        /// </summary>
        public class FinishedRoutes : ApiValueFormatter
        {
            public FinishedRoutes(int value)
                : base(value, null, "Images/Design3/icon-route-check")
            {
            }
        }

        /// <summary>
        /// Club points: while the challenge runs, the most the club can earn ("up to"); once it
        /// is over, the exact amount earned.
        /// </summary>
        public class ClubPoints : ApiValueFormatter
        {
            public override string GetFormattedValue()
                => I18n.Get("ClubChallengePointsUpTo", (int)GetInt(Value));

            public string GetExactValue()
                => "+" + GetInt(Value).ToString("N0");

            public ClubPoints(int value)
                : base(value, null, "Images/Design3/icon-cp")
            {
            }
        }
    }
}
