/*
 * Converts between DateTime values, Unix seconds and fixed-pattern invariant-culture strings, and
 * renders UTC instants as localized text in the host's default time zone. The fixed-pattern
 * parsers feed JsonConvertor's date getters. The display methods share one path: the UTC value
 * becomes a NodaTime instant in the system default TZDB zone. It is then formatted with a culture
 * built from I18n.Instance.Lang and followed by a label from GetZoneAbbreviation. A failure in a
 * display method is logged and yields an empty string instead of an exception.
 */
using System;
using System.Globalization;
using Sydenor.Backend.Translation;
using NLog;
using NodaTime;
using NodaTime.Text;
using PeldaRia.Logging;

namespace Sydenor.Backend.Utils
{
	/// <summary>
	/// Provides utilities for dealing with dates.
	/// </summary>
	public static class DateTimeUtils
	{
		private static readonly ILogger Log = SydenorLogger.GetLogger();

		/// <summary>
		/// Format usually used in json.
		/// </summary>
		private const string DateFormat = "yyyy-MM-dd";
		/// <summary>
		/// Space-separated with no zone marker; ParseDateTimeUtc reads it as UTC and
		/// FormatDateTimeUtc writes it after converting to UTC.
		/// </summary>
		private const string DateTimeFormat = "yyyy-MM-dd HH:mm:ss";
		private const string ActivityRecordDateTimeFormat = "yyyy-MM-ddTHH:mm:ss"; // ISO
		/// <summary>
		/// The trailing Z is a literal character, not a format specifier, so ParseJsonUtcDateTime
		/// requires it and gets the UTC meaning from its style flags.
		/// </summary>
		private const string JsonDateTimeFormat = "yyyy-MM-ddTHH:mm:ssZ"; // ISO
		private const string JsonDateTimeFffFormat = "yyyy-MM-ddTHH:mm:ss.fffZ"; // ISO

		/// <summary>Current time.</summary>
		/// <returns>Current time.</returns>
		public static DateTime Now
		{
			get { return DateTime.UtcNow; }
		}

		/// <summary>
		/// Returns the number of seconds that have elapsed since 1970-01-01T00:00:00.
		/// </summary>
		/// <remarks>Intended for use interacting with Unix primitives.</remarks>
		public static long UnixTimestamp
		{
			get
			{
				return ToUnixTimestamp(Now);
			}
		}

		public static double UnixTime
		{
			get { return ToUnixTime(Now); }
		}

		/// <summary>
		/// Returns the number of seconds that have elapsed since 1970-01-01T00:00:00.
		/// </summary>
		/// <remarks>Intended for use interacting with Unix primitives.</remarks>
		public static long ToUnixTimestamp(DateTime target)
		{
			// Convert.ToInt64 rounds to the nearest integer with halves going to the even value,
			// so 2.5 seconds becomes 2 and 3.5 becomes 4 rather than being truncated.
			return Convert.ToInt64(ToUnixTime(target));
		}

		public static double ToUnixTime(DateTime target)
		{
			DateTime date = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
			// ToUniversalTime leaves a Utc value alone but treats Local and Unspecified values as
			// local time and shifts them by the server's offset.
			TimeSpan diff = target.ToUniversalTime() - date;
			return diff.TotalSeconds;
		}

		public static DateTime ParseDateTimeUtc(object value)
		{
			// The text must match the pattern exactly or ParseExact throws FormatException; a null
			// value throws at ToString before parsing.
			return DateTime.SpecifyKind(DateTime.ParseExact(value.ToString(), DateTimeFormat, CultureInfo.InvariantCulture), DateTimeKind.Utc);
		}

		public static DateTime ParseJsonUtcDateTime(object value)
		{
			// Accepts the value with or without three fractional digits; SpecifyKind makes sure
			// the result is marked Utc.
			return DateTime.SpecifyKind(DateTime.ParseExact(value.ToString(), new[] { JsonDateTimeFormat, JsonDateTimeFffFormat }, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal), DateTimeKind.Utc);
		}

		public static string FormatDateTimeUtc(DateTime? value)
		{
			// A null input gives null rather than an empty string.
			return value?.ToUniversalTime().ToString(DateTimeFormat, CultureInfo.InvariantCulture);
		}

		public static string FormatDateUtc(DateTime value)
		{
			return value.ToUniversalTime().ToString(DateFormat, CultureInfo.InvariantCulture);
		}

		public static string FormatActivityRecordDateTimeUtc(DateTime? value)
		{
			return value?.ToUniversalTime().ToString(ActivityRecordDateTimeFormat, CultureInfo.InvariantCulture);
		}

		public static DateTime ParseDate(object value)
		{
			// Kind is Unspecified because the result is a calendar date, not an instant.
			return DateTime.SpecifyKind(DateTime.ParseExact(value.ToString(), DateFormat, CultureInfo.InvariantCulture), DateTimeKind.Unspecified);
		}

		public static DateTime? SafeParseExact(string dateTime, string format, CultureInfo cultureInfo, DateTimeStyles style = DateTimeStyles.None)
		{
			try
			{
				// Any exception, such as a format mismatch or a null string, is swallowed and
				// reported as null.
				return DateTime.ParseExact(dateTime, format, cultureInfo, style);
			}
			catch {
				return null;
			}
		}

		/// <summary>
		/// Converts the utc activity datetime to a sydenor formatted datetime that shows properly in the app.
		/// </summary>
		/// <param name="utcStartTime">DateTime value.</param>
		/// <returns>The converted datetime string.</returns>
		public static string ToSydenorFormattedDatetime(this DateTime utcStartTime, bool addParenthesis = true)
		{
			try
			{
				// FromDateTimeUtc throws when the DateTime kind is not Utc, so Local or
				// Unspecified input ends in the catch block and returns an empty string.
				var instant = Instant.FromDateTimeUtc(utcStartTime);
				var zonedDateTime = instant.InZone(DateTimeZoneProviders.Tzdb.GetSystemDefault());
				var zoneAbbreviation = GetZoneAbbreviation(zonedDateTime);
				var cultureInfo = GetCultureInfoByLang();
				var offsetDateTime = zonedDateTime.ToDateTimeOffset();
				var pattern = GetLongDateTimePattern(cultureInfo);
				// The DateTimeOffset carries the zone's local time, so the pattern from
				// GetLongDateTimePattern shows wall-clock values, not UTC.
				var output = offsetDateTime.ToString(pattern, cultureInfo);

				return addParenthesis ? $"({output} {zoneAbbreviation})" : $"{output} {zoneAbbreviation}";
			}
			catch (Exception err)
			{
				if (err.InnerException != null)
				{
					Log.Warn(err,
						"The Sydenor formatted datetime construction has failed! E: {Err}, Detail: {DetailedErr}, DateTime: {DateTime}",
						err.Message, err.InnerException.Message, utcStartTime);
				}
				else
				{
					Log.Warn(err,
						"The Sydenor formatted datetime construction has failed! E: {Err}, DateTime: {DateTime}",
						err.Message, utcStartTime);
				}
				return string.Empty;
			}
		}

		public static string ToSydenorFormattedTime(this DateTime utcDateTime)
		{
			try
			{
				var instant = Instant.FromDateTimeUtc(utcDateTime);
				var zonedDateTime = instant.InZone(DateTimeZoneProviders.Tzdb.GetSystemDefault());
				var cultureInfo = GetCultureInfoByLang();
				var offsetDateTime = zonedDateTime.ToDateTimeOffset();
				// Only the culture's short time pattern is used, e.g. "h:mm tt" for en-US,
				// followed by the zone label.
				var output = offsetDateTime.ToString(cultureInfo.DateTimeFormat.ShortTimePattern, cultureInfo);
				var zoneAbbreviation = GetZoneAbbreviation(zonedDateTime);
				return $"{output} {zoneAbbreviation}";
			}
			catch (Exception err)
			{
				Log.Warn(err,
					"The Sydenor formatted time construction has failed! DateTime: {DateTime}", utcDateTime);
				return string.Empty;
			}
		}

		static string GetZoneAbbreviation(ZonedDateTime zonedDateTime)
		{
			// The zone interval name is either letters such as CET or a signed numeric offset such
			// as +03 or +0530.
			var abbreviation = zonedDateTime.Zone.GetZoneInterval(zonedDateTime.ToInstant()).Name;

			if (!System.Text.RegularExpressions.Regex.IsMatch(abbreviation, @"^[+-]\d+$"))
			{
				return abbreviation;
			}
			else
			{
				return System.Text.RegularExpressions.Regex.Replace(abbreviation, @"^[+-]\d+$", m =>
				{
					var sign = m.Value;
					// Counts the digits after the sign: "+03" has two and becomes "UTC+03:00";
					// "+0545" has four and becomes "UTC+05:45"; any other length is returned
					// unchanged.
					switch (sign.Substring(1, sign.Length - 1).Length)
					{
						case 2: //00
							sign = $"UTC{m.Value}:00";
							break;
						case 4: //30
							sign = $"UTC{m.Value.Substring(0, 3)}:{m.Value.Substring(3, m.Value.Length - 3)}";
							break;
						default:
							sign = m.Value;
							break;
					}

					return sign;
				});
			}
		}

		private static CultureInfo GetCultureInfoByLang()
		{
			// Lang is read on every call, so the culture follows the current I18n language; a name
			// CultureInfo rejects falls back to the invariant culture with a warning.
			var lang = I18n.Instance.Lang;
			CultureInfo cultureInfo;
			try
			{
				cultureInfo = new CultureInfo(lang);
			}
			catch (Exception err)
			{
				Log.Warn(err, "The get of culture info by language has failed! Lang: {Lang}", lang);
				cultureInfo = CultureInfo.InvariantCulture;
			}

			return cultureInfo;
		}

		public static string ToShortDateString(this DateTime utcDateTime)
		{
			try
			{
				var instant = Instant.FromDateTimeUtc(utcDateTime);
				var zonedDateTime = instant.InZone(DateTimeZoneProviders.Tzdb.GetSystemDefault());
				var lang = I18n.Instance.Lang;
				CultureInfo cultureInfo;
				try
				{
					cultureInfo = new CultureInfo(lang);
				}
				catch (Exception err)
				{
					Log.Warn(err, "The get of culture info by language has failed! Lang: {Lang}", lang);
					cultureInfo = CultureInfo.InvariantCulture;
				}

				var offsetDateTime = zonedDateTime.ToDateTimeOffset();
				// Date only; unlike the other display methods, no zone label is appended.
				var pattern = cultureInfo.DateTimeFormat.ShortDatePattern;
				var output = offsetDateTime.ToString(pattern, cultureInfo);

				return output;
			}
			catch (Exception err)
			{
				Log.Warn(err, "The short date string conversion has failed! DateTime: {DateTime}", utcDateTime);
				return string.Empty;
			}
		}

		public static string GetLongDateTimePattern(CultureInfo culture)
		{
			string shortDatePattern;

			// Six languages get a fixed abbreviated-month or numeric date pattern; all but Czech
			// end with a comma before the time.
			switch (culture.TwoLetterISOLanguageName)
			{
				case "cs":
					shortDatePattern = "d. M. yyyy";
					break;
				case "en":
					shortDatePattern = "MMM d, yyyy,";
					break;
				case "es":
					shortDatePattern = "d MMM yyyy,";
					break;
				case "de":
					shortDatePattern = "d. MMM. yyyy,";
					break;
				case "fr":
					shortDatePattern = "d MMM yyyy,";
					break;
				case "it":
					shortDatePattern = "d MMM yyyy,";
					break;
				default:
					// Other cultures derive the date from the long pattern: "dddd, MMMM d, yyyy"
					// loses the weekday to become ", MMM d, yyyy", and the trim leaves "MMM d,
					// yyyy".
					shortDatePattern = culture.DateTimeFormat.LongDatePattern.
						Replace("dddd", string.Empty).
						Replace("MMMM", "MMM").
						TrimStart(new char[] { ',', ' ', '\u00A0' });
					break;
			}

			string shortTimePattern = culture.DateTimeFormat.ShortTimePattern;

			return $"{shortDatePattern} {shortTimePattern}";
		}

		public static string ToOrdinalDateString(this DateTime utcDateTime)
		{
			try
			{
				var instant = Instant.FromDateTimeUtc(utcDateTime);
				var zonedDateTime = instant.InZone(DateTimeZoneProviders.Tzdb.GetSystemDefault());
				// Wall-clock time in the zone, so day, month and year are those of the local date
				// rather than the UTC date.
				var localDt = zonedDateTime.ToDateTimeUnspecified();
				var lang = I18n.Instance.Lang;
				CultureInfo cultureInfo;
				try
				{
					cultureInfo = new CultureInfo(lang);
				}
				catch (Exception err)
				{
					Log.Warn(err, "The get of culture info by language has failed! Lang: {Lang}", lang);
					cultureInfo = CultureInfo.InvariantCulture;
				}

				var month = cultureInfo.DateTimeFormat.GetAbbreviatedMonthName(localDt.Month);
				// Only English puts the month first and adds an ordinal suffix to the day; every
				// other language gets day, abbreviated month and year with no suffix.
				if (cultureInfo.TwoLetterISOLanguageName == "en")
				{
					var day = localDt.Day.ToString() + GetOrdinalDaySuffix(localDt.Day);
					return $"{month} {day}, {localDt.Year}";
				}

				return $"{localDt.Day} {month} {localDt.Year}";
			}
			catch (Exception err)
			{
				Log.Warn(err, "The ordinal date string conversion has failed! DateTime: {DateTime}", utcDateTime);
				return string.Empty;
			}
		}

		private static string GetOrdinalDaySuffix(int day)
		{
			// 11, 12 and 13 take "th" although they end in 1, 2 and 3; otherwise the last digit
			// decides, so 21 gives "st", 22 "nd", 23 "rd" and 30 "th".
			if (day >= 11 && day <= 13)
			{
				return "th";
			}

			return (day % 10) switch
			{
				1 => "st",
				2 => "nd",
				3 => "rd",
				_ => "th",
			};
		}
	}
}
