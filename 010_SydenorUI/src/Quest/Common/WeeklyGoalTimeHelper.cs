/*
 * Produces the localized text saying when the weekly goals end, from the time left between validTo
 * and the current UTC time.
 */
using Sydenor.Backend.Translation;
using Sydenor.UI.Common.Formatting;
using System;

namespace Sydenor.UI.Quest.Common
{
    public static class WeeklyGoalTimeHelper
    {
        public static string GetWeeklyGoalEndText(DateTime validTo)
        {
            return I18n.Get("WeeklyGoalsEndsInLabel", TimeTextHelper.Abbreviate(validTo - DateTime.UtcNow));
        }
    }
}
