/*
 * Turns time spans into short localized texts by picking the largest fitting unit and passing its
 * count to an I18n key.
 */
using System;
using Sydenor.Backend.Translation;
using UnityEngine;

namespace Sydenor.UI.Common.Formatting
{
    public static class TimeTextHelper
    {
        /// <summary>
        /// Bands use strict greater-than, so exactly 30 days falls to weeks (4.29, rounded to 4)
        /// and exactly one day falls to hours (24). Months are 30-day blocks. For example, 50 days
        /// gives 2 months, 10 days gives 1 week and 100 minutes gives 2 hours. Minutes are floored,
        /// so under a minute gives 0.
        /// </summary>
        public static string Abbreviate(this TimeSpan time) => time > TimeSpan.FromDays(30) ? I18n.Get("TimeToTextAbbreviationMonths", Mathf.RoundToInt((float) time.TotalDays / 30f)) : (time > TimeSpan.FromDays(7) ? I18n.Get("TimeToTextAbbreviationWeeks", Mathf.RoundToInt((float) time.TotalDays / 7f)) : (time > TimeSpan.FromDays(1) ? I18n.Get("TimeToTextAbbreviationDays", Mathf.RoundToInt((float) time.TotalDays)) : (time > TimeSpan.FromHours(1) ? I18n.Get("TimeToTextAbbreviationHours", Mathf.RoundToInt((float) time.TotalHours)) : I18n.Get("TimeToTextAbbreviationMinutes", Mathf.FloorToInt((float) time.TotalMinutes)))));
        /// <summary>
        /// Same bands as Abbreviate with past-tense keys, except the minute count is at least 1, so
        /// a 20-second span reads as 1 minute.
        /// </summary>
        public static string PastAbbreviate(this TimeSpan time) => time > TimeSpan.FromDays(30) ? I18n.Get("PastTimeToTextAbbreviationMonths", Mathf.RoundToInt((float) time.TotalDays / 30f)) : (time > TimeSpan.FromDays(7) ? I18n.Get("PastTimeToTextAbbreviationWeeks", Mathf.RoundToInt((float) time.TotalDays / 7f)) : (time > TimeSpan.FromDays(1) ? I18n.Get("PastTimeToTextAbbreviationDays", Mathf.RoundToInt((float) time.TotalDays)) : (time > TimeSpan.FromHours(1) ? I18n.Get("PastTimeToTextAbbreviationHours", Mathf.RoundToInt((float) time.TotalHours)) : I18n.Get("PastTimeToTextAbbreviationMinutes", Mathf.Max(1, Mathf.FloorToInt((float) time.TotalMinutes))))));

        /// <summary>
        /// Days above one day, hours above one hour, otherwise minutes, with the same texts as
        /// Abbreviate. Each band's count is rounded to the nearest whole unit, or down when round is
        /// false, or up when roundUp is set (e.g. 90 seconds gives 2 minutes).
        /// </summary>
        public static string AbbreviateToDaysHoursOrMinutes(this TimeSpan time, bool round = true, bool roundUp = false)
        {
            // roundUp takes priority over round.
            int Count(double units) => roundUp ? Mathf.CeilToInt((float) units) : round ? Mathf.RoundToInt((float) units) : Mathf.FloorToInt((float) units);

            if (time > TimeSpan.FromDays(1))
                return I18n.Get("TimeToTextAbbreviationDays", Count(time.TotalDays));
            return time > TimeSpan.FromHours(1)
                ? I18n.Get("TimeToTextAbbreviationHours", Count(time.TotalHours))
                : I18n.Get("TimeToTextAbbreviationMinutes", Count(time.TotalMinutes));
        }

        /// <summary>
        /// Uses the short keys and rounds every band up, with thresholds at three units. So 3 hours
        /// 10 minutes gives 4 hours, exactly 3 hours gives 180 minutes, 200 seconds gives 4 minutes
        /// and 0 seconds gives 0.
        /// </summary>
        public static string GetApproxDurationText(double durationInSeconds)
        {
            var timeSpan = TimeSpan.FromSeconds(durationInSeconds);
            if (timeSpan > TimeSpan.FromHours(3))
                return I18n.Get("TimeToTextShortAbbreviationHours", Mathf.CeilToInt((float) timeSpan.TotalHours));
            return timeSpan > TimeSpan.FromMinutes(3)
                ? I18n.Get("TimeToTextShortAbbreviationMinutes", Mathf.CeilToInt((float) timeSpan.TotalMinutes))
                : I18n.Get("TimeToTextShortAbbreviationSeconds", Mathf.CeilToInt((float) timeSpan.TotalSeconds));
        }
    }
}
