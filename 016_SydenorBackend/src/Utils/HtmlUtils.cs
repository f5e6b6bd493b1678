/*
 * Turns an HTML fragment into plain text by deleting tags and then decoding three entities.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Sydenor.Backend.Utils
{
	public static class HtmlUtils
	{
		private static readonly Dictionary<string, string> htmlEntities = new Dictionary<string, string>()
		{
			{"&lt", "<"},
			{"&gt", ">"},
			{"&nbsp", " "}
		};

		public static string StripHtml(string htmlString)
		{
			// Null and empty input both give an empty string, never null.
			if (string.IsNullOrEmpty(htmlString))
			{
				return string.Empty;
			}

			// Tags are removed before entities are decoded, so an encoded "&lt;b&gt;" survives as
			// text instead of being stripped.
			htmlString = RemoveHtmlTags(htmlString);
			htmlString = ReplaceHtmlEntities(htmlString);

			return htmlString;
		}

		private static string ReplaceHtmlEntities(string htmlString)
		{
			foreach (var entity in htmlEntities.Keys)
			{
				htmlString = htmlString.Replace(entity, htmlEntities[entity]);
			}

			return htmlString;
		}

		private static string RemoveHtmlTags(this string htmlstring)
		{
			// The lazy match runs from each "<" to the nearest ">", across line breaks too, so
			// "a<br\n/>b" becomes "ab".
			return Regex.Replace(htmlstring, "<(.|\n)*?>", string.Empty);
		}
	}
}
