/*
 * Turns a ConnectionLimitationStatus flags value into analytics text. ToContextAnalyticsValue
 * feeds the mp_limitation context parameter and returns one fixed string per case, with an empty
 * string for NoLimitation. ToAnalyticsValue instead splits the value into its set flags and joins
 * their names with commas.
 */
namespace Sydenor.Backend.Training.Analytics
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using MPCommon.Messages;
    using global::PeldaRia.Utils;

    public static class ConnectionLimitationStatusExtension
    {
        private const string IncomingLimitationGaName = "incomming";
        private const string OutgoingLimitationGaName = "outgoing";
        private const string NoLimitationGaName = "none";

        internal static string ToAnalyticsValue(this ConnectionLimitationStatus thiz) =>
            string.Join(",", thiz.ToSingleValueList().Select(st => st.ToSingleAnalyticsValue()));

        /// <summary>
        /// NoLimitation is excluded explicitly, so a value with no other flag yields an empty list,
        /// and ToAnalyticsValue then returns an empty string.
        /// </summary>
        private static IEnumerable<ConnectionLimitationStatus> ToSingleValueList(this ConnectionLimitationStatus thiz) =>
            EnumUtils<ConnectionLimitationStatus>
                .GetValues()
                .Where(eValue => thiz.HasFlag(eValue) && eValue != ConnectionLimitationStatus.NoLimitation)
                .ToArray();

        /// <summary>
        /// Any value other than the two named flags maps to none.
        /// </summary>
        private static string ToSingleAnalyticsValue(this ConnectionLimitationStatus type) => type switch
        {
        ConnectionLimitationStatus.OutgoingLimitation => OutgoingLimitationGaName,
        ConnectionLimitationStatus.IncomingLimitation => IncomingLimitationGaName,
        _ => NoLimitationGaName
        };

        public static string ToContextAnalyticsValue(this ConnectionLimitationStatus value)
        {
            if (value == ConnectionLimitationStatus.NoLimitation) return String.Empty;
            // Both flags together give one string with a comma and a space, unlike the plain comma
            // that ToAnalyticsValue uses. Any other non-NoLimitation value without the incoming
            // flag yields the outgoing name.
            if (value.HasFlag(ConnectionLimitationStatus.OutgoingLimitation) && value.HasFlag(ConnectionLimitationStatus.IncomingLimitation)) return "outgoing, incomming";
            return value.HasFlag(ConnectionLimitationStatus.IncomingLimitation)
                ? IncomingLimitationGaName
                : OutgoingLimitationGaName;
        }
    }
}
