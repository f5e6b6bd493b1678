/*
 * Reads typed values out of JSON already parsed into dictionaries and lists, and writes simple
 * values back as invariant-culture text. Each typed getter goes through GetValue, which tolerates
 * a null dictionary and a missing key, then GetParsedValue. That returns the caller's default for
 * a missing or null value and otherwise runs a parser built on Convert or DateTimeUtils. The
 * nullable getters first check the value's string form and treat blank text or the word null as no
 * value. ParseList and ParseToSortedSet map arrays element by element and drop null results.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using PeldaRia.Utils;

namespace Sydenor.Backend.Utils
{
	public static class JsonConvertor
	{
		public static string Format(object value)
		{
			// The invariant culture keeps the decimal point, so 1.5 is written as "1.5" on every
			// server locale.
			return Convert.ToString(value, CultureInfo.InvariantCulture);
		}

		public static string FormatArray<T>(IEnumerable<T> values)
		{
			if (values == null)
			{
				return null;
			}

			// Elements are joined without quoting, e.g. {1, 2} gives "[1,2]"; string elements
			// appear bare.
			var valuesString = String.Join(",", values.Select(v => Format(v)));
			return "[" + valuesString + "]";
		}

		public static object GetValue(IDictionary<string, object> json, string key)
		{
			if (json == null)
			{
				return null;
			}

			// A missing key and a key mapped to null both give null, so callers cannot tell them
			// apart.
			return json.TryGetValue(key, out var value) ? value : null;
		}

		public static IDictionary<string, object> GetJsonObject(IDictionary<string, object> json, string key)
		{
			// Returns null when the value is present but is not an object.
			return GetValue(json, key) as IDictionary<string, object>;
		}

		public static IList<object> GetJsonArray(this IDictionary<string, object> json, string key)
		{
			return GetValue(json, key) as IList<object>;
		}

		public static string GetString(IDictionary<string, object> json, string key, string defVal = null)
		{
			return GetParsedValue(json, key, v => v.ToString(), defVal);
		}

		public static int ParseInt(object value)
		{
			// Accepts numbers and numeric strings; unparsable text or a value outside int range
			// throws, and a fractional double is rounded to the nearest integer.
			return Convert.ToInt32(value, CultureInfo.InvariantCulture);
		}

		public static int GetInt(IDictionary<string, object> json, string key, int defVal = 0)
		{
			return GetParsedValue(json, key, ParseInt, defVal);
		}

		public static int? GetIntNullable(IDictionary<string, object> json, string key)
		{
			return ConvertToNullable(json, key, ParseInt);
		}

		public static long ParseLong(object value)
		{
			return Convert.ToInt64(value, CultureInfo.InvariantCulture);
		}

		public static long GetLong(IDictionary<string, object> json, string key, long defVal = 0L)
		{
			return GetParsedValue(json, key, ParseLong, defVal);
		}

		public static ulong ParseUnsignedLong(object value)
		{
			return Convert.ToUInt64(value, CultureInfo.InvariantCulture);
		}

		public static ulong GetUnsignedLong(IDictionary<string, object> json, string key, ulong defVal = 0)
		{
			return GetParsedValue(json, key, ParseUnsignedLong, defVal);
		}

		public static double ParseDouble(object value)
		{
			return Convert.ToDouble(value, CultureInfo.InvariantCulture);
		}

		public static double GetDouble(this IDictionary<string, object> json, string key, double defVal = 0D)
		{
			return GetParsedValue(json, key, ParseDouble, defVal);
		}

		public static double? GetDoubleNullable(IDictionary<string, object> json, string key)
		{
			return ConvertToNullable(json, key, ParseDouble);
		}

		public static float ParseFloat(object value)
		{
			return Convert.ToSingle(value, CultureInfo.InvariantCulture);
		}

		public static float GetFloat(IDictionary<string, object> json, string key, float defVal = 0f)
		{
			return GetParsedValue(json, key, ParseFloat, defVal);
		}

		public static float? GetFloatNullable(IDictionary<string, object> json, string key)
		{
			return ConvertToNullable(json, key, ParseFloat);
		}

		public static bool ParseBool(object value)
		{
			return Convert.ToBoolean(value, CultureInfo.InvariantCulture);
		}

		public static bool GetBool(IDictionary<string, object> json, string key, bool defVal = false)
		{
			return GetParsedValue(json, key, ParseBool, defVal);
		}

		public static bool? GetBoolNullable(IDictionary<string, object> json, string key)
		{
			return ConvertToNullable(json, key, ParseBool);
		}

		public static DateTime GetDateTimeUtc(IDictionary<string, object> json, string key, DateTime defVal = default)
		{
			return GetParsedValue(json, key, DateTimeUtils.ParseDateTimeUtc, defVal);
		}

		public static DateTime GetDate(IDictionary<string, object> json, string key, DateTime defVal = default)
		{
			return GetParsedValue(json, key, DateTimeUtils.ParseDate, defVal);
		}

		public static DateTime GetJsonUtcDateTime(IDictionary<string, object> json, string key, DateTime defVal = default)
		{
			return GetParsedValue(json, key, DateTimeUtils.ParseJsonUtcDateTime, defVal);
		}

		public static List<T> ParseList<J, T>(this IEnumerable<object> jsonArray, Func<J, T> parseFunc)
		{
			if (jsonArray == null)
			{
				return new List<T>(0);
			}

			object[] jsonValues = jsonArray.ToArray();

			List<T> result = new List<T>(jsonValues.Length);
			// The foreach casts each element to J, so an element of another type throws
			// InvalidCastException; null results of parseFunc are left out.
			foreach (J jsonValue in jsonValues)
			{
				T value = parseFunc.Invoke(jsonValue);
				if (value != null)
				{
					result.Add(value);
				}
			}
			return result;
		}

		public static List<T> ParseList<T>(this IEnumerable<object> jsonArray, Func<IDictionary<string, object>, T> parseFunc)
		{
			return ParseList<IDictionary<string, object>, T>(jsonArray, parseFunc);
		}

		public static SortedSet<TTargetType> ParseToSortedSet<TSourceType, TTargetType>(IEnumerable<TSourceType> jsonArray, Func<TSourceType, TTargetType> parseFunc, IComparer<TTargetType> comparer = null)
		{
			if (jsonArray == null)
			{
				return new SortedSet<TTargetType>();
			}

			TSourceType[] jsonValues = jsonArray.ToArray();

			// A null comparer means the default comparer; elements that compare equal are kept
			// once.
			SortedSet<TTargetType> result = new SortedSet<TTargetType>(comparer);
			foreach (TSourceType jsonValue in jsonValues)
			{
				TTargetType value = parseFunc.Invoke(jsonValue);
				if (value != null)
				{
					result.Add(value);
				}
			}
			return result;
		}

		private static T GetParsedValue<T>(IDictionary<string, object> json, string key, Func<object, T> parseFunc, T defVal = default)
		{
			object originalValue = GetValue(json, key);
			if (originalValue == null)
			{
				return defVal;
			}
			// Parser exceptions are not caught, so a present but malformed value throws rather
			// than returning the default.
			return parseFunc(originalValue);
		}

		public static T? ConvertToNullable<T>(IDictionary<string, object> json, string key, Func<object, T> parseFunc)
			where T : struct
		{
			// The string form is checked first so that "", "  " or "NULL" give null instead of
			// failing in the parser.
			var strValue = GetString(json, key);
			if (string.IsNullOrWhiteSpace(strValue))
			{
				return null;
			}

			strValue = strValue.Trim();
			if (strValue.Equals("null", StringComparison.OrdinalIgnoreCase))
			{
				return null;
			}

			// The original object is parsed, not the trimmed string, and the key is looked up a
			// second time.
			return GetParsedValue(json, key, parseFunc);
		}
	}
}
