/*
 * Time display styles with implicit values counted from zero; HoursMinutesSeconds is zero and the
 * default, and AdaptivePaddedMinutesSeconds is 15.
 */
namespace Sydenor.Backend.Utils {
    public enum TimeFormat {
        HoursMinutesSeconds,
        ShortHoursMinutesSeconds,
        AdaptiveMinutesSeconds,
        AdaptiveSeconds,
        HoursMinutesSecondsTenths,

        HoursMinutes,
        SignedHoursMinutes,

        VerboseHoursMinutesSecondsSpaced,
        VerboseHoursMinutesSeconds,
        VerboseHoursMinutesSpaced,
        VerboseHoursMinutes,
        SignedAdaptive,

        AdaptiveTenths,

        DaysHoursMinutes,

        AdaptiveSecondsSuffix,

        /// <summary>
        /// Adding styles at the end keeps earlier members' numbers unchanged.
        /// </summary>
        AdaptivePaddedMinutesSeconds,
    }
}
