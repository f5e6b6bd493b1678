/*
 * Builds the date texts for challenge tiles and detail pages, for both regular and global
 * challenges. Each method tests the same phases in order: not started, then running, then ended.
 * The status methods return a localized countdown or an ended label. The exact-time methods return
 * the formatted start date before the start, the end date while running, and an empty string
 * afterwards.
 */
using System;
using Sydenor.Backend.Challenge.Models;
using Sydenor.Backend.GlobalChallenge.Model;
using Sydenor.Backend.Http.UrlProvider;
using Sydenor.Backend.Translation;
using Sydenor.Backend.Utils;
using Sydenor.UI.Common;
using Sydenor.UI.Common.Formatting;
using PeldaRia.Utils.Units;

namespace Sydenor.UI.Challenge.Common
{
    public static class ChallengeTimeHelper
    {
        /// <summary>
        /// A global challenge starting in 2 hours gives the starts-in label with the abbreviated
        /// 2-hour span. Between start and end, it counts down to the end instead.
        /// </summary>
        public static string GetGlobalChallengeTimeStatusText(GlobalChallengeHeaderViewModel globalChallenge)
        {
            // All three comparisons are in UTC; the remaining durations subtract from the UTC-converted
            // StartDate and EndDate values.
            var now = DateTime.UtcNow;
            
            var startDate = globalChallenge.StartDate.ToUniversalTime();
            var endDate = globalChallenge.EndDate.ToUniversalTime();
            
            if (startDate > now)
                return I18n.Get("ChallengeTileViewChallengeStartsInLabel", new object[]{TimeTextHelper.Abbreviate(startDate - now)});
            if (endDate > now)
                return I18n.Get("ChallengeTileViewChallengeEndsInLabel", new object[]{TimeTextHelper.Abbreviate(endDate - now)});
            
            return I18n.Get("ChallengeTileViewChallengeEndedLabel");
        }

        public static string GetGlobalChallengeExactTimeText(GlobalChallengeHeaderViewModel challenge)
        {
            // The boundaries here are tested against DateTimeUtils.Now rather than
            // DateTime.UtcNow, which the status text uses.
            var now = DateTimeUtils.Now;
                
            var startDate = challenge.StartDate.ToUniversalTime();
            var endDate = challenge.EndDate.ToUniversalTime();
            
            if (startDate > now)
                return DateTimeUtils.ToSydenorFormattedDatetime(startDate, true);
            if (endDate > now)
                return DateTimeUtils.ToSydenorFormattedDatetime(endDate, true);

            // A finished global challenge has no exact time to show, so callers get an empty
            // string.
            return string.Empty;
        }
        
        /// <summary>
        /// onDetail only changes the not-started case: the detail page shows a coming-soon tag
        /// instead of the countdown. The running and ended texts are the same for both callers.
        /// </summary>
        public static string GetChallengeTimeStatusText(ChallengeItem challenge, bool onDetail = false)
        {
            var now = DateTime.UtcNow;
            // DateFrom and DateTo are compared with UtcNow as they are, without the
            // ToUniversalTime step used in the global variant.
            if (challenge.DateFrom > now)
                return !onDetail
                    ? I18n.Get("ChallengeTileViewChallengeStartsInLabel", new object[]{TimeTextHelper.Abbreviate(challenge.DateFrom - now)})
                    : I18n.Get("ComingSoonTag");
            if (challenge.DateTo > now)
                return I18n.Get("ChallengeTileViewChallengeEndsInLabel", new object[]{TimeTextHelper.Abbreviate(challenge.DateTo - now)});
            return I18n.Get("ChallengeTileViewChallengeEndedLabel");
        }

        public static string GetChallengeExactTimeText(ChallengeItem challenge)
        {
            var now = DateTimeUtils.Now;
            
            // Same phase order as the global exact text, but using the challenge's own DateFrom
            // and DateTo.
            if (challenge.DateFrom > now)
                return DateTimeUtils.ToSydenorFormattedDatetime(challenge.DateFrom, true);
            if (challenge.DateTo > now)
                return DateTimeUtils.ToSydenorFormattedDatetime(challenge.DateTo, true);
            
            return string.Empty;
        }
    }
}
