/*
 * Deep-link messages for achievements. The detail message requires an achievement-id parameter.
 * The achievements and visited-countries messages take no parameters and pass only their host
 * action and the URI to the base.
 */
using System;
using Sydenor.Backend.Http.DeepLink.Messages;

namespace Sydenor.Backend.Achievement.Deeplink
{
	public class ShowAchievementDetailDeepLinkMessage: BaseSydenorDeepLinkMessage
	{
		public const string UriHostAction = "show-achievement-detail";

		private const string AchievementIdParameterCaption = "achievement-id";
		
		public string AchievementId { get; }

		public ShowAchievementDetailDeepLinkMessage(Uri uri) 
			: base(UriHostAction, uri)
		{
			// Without achievement-id the message cannot be built. The ArgumentException names the
			// URI host and the full original URL.
			if (!TryGetParameter(ParseParametersFromUri(uri), AchievementIdParameterCaption, out string achievementId))
			{
				throw new ArgumentException(
					$"Cannot process deeplink: '{uri.Host}'." +
					$"Missing parameter: '{AchievementIdParameterCaption}' in the url: {uri.OriginalString}");
			}
			
			AchievementId = achievementId;
		}
	}

	public class ShowAchievementsDeepLinkMessage: BaseSydenorDeepLinkMessage
	{
		public const string UriHostAction = "show-achievements";
		public ShowAchievementsDeepLinkMessage(Uri uri): base(UriHostAction, uri) { }
	}
	
	public class ShowVisitedCountriesDeeplinkMessage: BaseSydenorDeepLinkMessage
	{
		public const string UriHostAction = "show-visited-countries";
		public ShowVisitedCountriesDeeplinkMessage(Uri uri): base(UriHostAction, uri) { }
	}
}
