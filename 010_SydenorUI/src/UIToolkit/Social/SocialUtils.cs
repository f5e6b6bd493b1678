/*
 * Turns group attribute enums (focus, average riding time and average watts per kg) into localized
 * display text, and turns group focus into a vector icon path. Each method is a plain switch, and
 * any value without a case yields an empty string rather than an error.
 */
using SoldeTia.Bff.Model.Response;
using Sydenor.Backend.Translation;

namespace Sydenor.UI.UIToolkit.Social
{
   public static class SocialUtils
    {
        /// <summary>
        /// Each focus value has its own I18n key, which is looked up through I18n.Get on every
        /// call.
        /// </summary>
        public static string GetGroupFocusText(GroupFocusType focus)
        {
            switch (focus)
            {
                case GroupFocusType.Casual:
                    return I18n.Get("SocialGroupFocusCasual");
                case GroupFocusType.Racing:
                    return I18n.Get("SocialGroupFocusRacing");
                case GroupFocusType.Social:
                    return I18n.Get("SocialGroupFocusSocial");
                default:
                    return "";
            }
        }

        /// <summary>
        /// The paths have the same Images/Vector form that RideChatUserMenu passes to
        /// Resources.Load.
        /// </summary>
        public static string GetGroupFocusIconPath(GroupFocusType focus)
        {
            switch (focus)
            {
                case GroupFocusType.Casual:
                    return "Images/Vector/icon-ride-default";
                case GroupFocusType.Racing:
                    return "Images/Vector/icon-race";
                case GroupFocusType.Social:
                    return "Images/Vector/icon-crowd";
                default:
                    return "";
            }
        }
        
        /// <summary>
        /// The three riding-time buckets map to their I18n keys, and string.Empty is returned for
        /// any other value.
        /// </summary>
        public static string GetGroupAvgRidingTimeText(GroupAvgRidingTimeType avgRidingTime)
        {
            switch (avgRidingTime)
            {
                case GroupAvgRidingTimeType.LessThan1Hour:
                    return I18n.Get("SocialSearchAvgRidingTimeLessThan1h");
                case GroupAvgRidingTimeType.Between1And2Hours:
                    return I18n.Get("SocialSearchAvgRidingTimeBetween1And2h");
                case GroupAvgRidingTimeType.MoreThan2Hours:
                    return I18n.Get("SocialSearchAvgRidingTimeMoreThan2h");
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// The five band values map one to one to I18n keys named after the enum members; for
        /// example, Between2_5And3_25 uses SocialSearchAvgWKgBetween2_5And3_25.
        /// </summary>
        public static string GetGroupAvgWattsPerKgText(GroupAvgWattsPerKgType avgWattsPerKg)
        {
            switch (avgWattsPerKg)
            {
                case GroupAvgWattsPerKgType.AllLevels:
                    return I18n.Get("SocialSearchAvgWKgAllLevels");
                case GroupAvgWattsPerKgType.LessThan2:
                    return I18n.Get("SocialSearchAvgWKgLessThan2");
                case GroupAvgWattsPerKgType.Between2And2_5:
                    return I18n.Get("SocialSearchAvgWKgBetween2And2_5");
                case GroupAvgWattsPerKgType.Between2_5And3_25:
                    return I18n.Get("SocialSearchAvgWKgBetween2_5And3_25");
                case GroupAvgWattsPerKgType.MoreThan3_25:
                    return I18n.Get("SocialSearchAvgWKgMoreThan3_25");
                default:
                    return string.Empty;
            }
        }
    }
}
