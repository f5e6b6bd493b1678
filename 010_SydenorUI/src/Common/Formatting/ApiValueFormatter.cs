/*
 * Formats an untyped value with ToString and gives subclasses conversion helpers that fall back to
 * zero instead of throwing.
 */
using System;
using UnityEngine;

namespace Sydenor.UI.Common.Formatting
{
    public class ApiValueFormatter : ApiBaseFormatter
    {
        protected ApiValueFormatter(object value, string localazyKey, string iconUrl = null, Color? textColor = null) : base(localazyKey, iconUrl, textColor)
        {
            Value = value;
        }

        protected object Value { get; }

        public override string GetFormattedValue()
        {
            // A null value gives null text rather than an empty string.
            return Value?.ToString();
        }

        protected static double GetDouble(object value)
        {
            try
            {
                // Any failed conversion, such as the string "abc" or a number out of range, yields
                // 0.0.
                return Convert.ToDouble(value);
            }
            catch (Exception _)
            {
                return 0.0;
            }
        }

        protected static double GetInt(object value)
        {
            try
            {
                // A fractional number is rounded, so 2.7 becomes 3, and the int is returned
                // widened to double. Failures yield 0.0.
                return Convert.ToInt32(value);
            }
            catch (Exception _)
            {
                return 0.0;
            }
        }
    }
}
