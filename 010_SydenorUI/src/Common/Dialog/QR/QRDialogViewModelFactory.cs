/*
 * Builds QRDialogViewModels, each with a title, a localized message containing an address, and the
 * address to encode in the QR code. Every message uses the same QRDialogMessage key with the
 * address as its argument. Most builders take a URL provider: the full public URL from GetUrl is
 * encoded, while the shorter pretty form from GetPrettyUrl appears in the message. A few builders
 * use a fixed link or a URL passed in by the caller, and show the same string in both places.
 */
using System;
using Sydenor.Backend.Http.UrlProvider;
using Sydenor.Backend.Http.UrlProvider.AccountPortal;
using Sydenor.Backend.Http.UrlProvider.RidersPortal;
using Sydenor.Backend.Translation;

namespace Sydenor.UI.Common.Dialog.QR
{
    public static class QRDialogViewModelFactory
    {
        /// <summary>
        /// A fixed link is used for both the message and the QR code, so no provider is needed.
        /// </summary>
        public static QRDialogViewModel CreateCompanionApp()
        {
            return new QRDialogViewModel(
                title: I18n.Get("ConnectCompanionInfoDialogTitle"),
                message: I18n.Get("QRDialogMessage", "https://bit.ly/SYDENOR-Companion"),
                url: "https://bit.ly/SYDENOR-Companion"
            );
        }
 
        /// <summary>
        /// GetUrl runs before GetPrettyUrl, so a null provider raises ArgumentNullException instead
        /// of failing on the pretty lookup. ToPublic converts the auth entry for GetUrl, while
        /// GetPrettyUrl takes the entry unconverted.
        /// </summary>
        public static QRDialogViewModel CreateConnectedApps(SydenorUrlProvider urlProvider)
        {
            string url = GetUrl(urlProvider, RidersPortalAuthUrl.ConnectedApps.ToPublic());
            string prettyUrl = urlProvider.GetPrettyUrl(RidersPortalAuthUrl.ConnectedApps);
            return new QRDialogViewModel(
                title: I18n.Get("ConnectStravaInfoDialogTitle"),
                message: I18n.Get("QRDialogMessage", prettyUrl),
                url: url
            );
        }
 
        /// <summary>
        /// Same pattern as CreateConnectedApps, using the account portal's subscription entry.
        /// </summary>
        public static QRDialogViewModel CreateSubscription(SydenorUrlProvider urlProvider)
        {
            string url = GetUrl(urlProvider, AccountPortalAuthUrl.Subscription.ToPublic());
            string prettyUrl = urlProvider.GetPrettyUrl(AccountPortalAuthUrl.Subscription);
            return new QRDialogViewModel(
                title: I18n.Get("ManageSubscriptionInfoDialogTitle"),
                message: I18n.Get("QRDialogMessage", prettyUrl),
                url: url
            );
        }
 
        /// <summary>
        /// A localized device-limit message is used as the dialog title.
        /// </summary>
        public static QRDialogViewModel CreateSignedInDevices(SydenorUrlProvider urlProvider)
        {
            string url = GetUrl(urlProvider, RidersPortalAuthUrl.SignedInDevices.ToPublic());
            string prettyUrl = urlProvider.GetPrettyUrl(RidersPortalAuthUrl.SignedInDevices);
            return new QRDialogViewModel(
                title: I18n.Get("SubscriptionExceededNumberOfDevicesErrorMessage"),
                message: I18n.Get("QRDialogMessage", prettyUrl),
                url: url
            );
        }
 
        /// <summary>
        /// Shares its title key with CreateWorkoutCreator; the two differ only in destination.
        /// </summary>
        public static QRDialogViewModel CreateRidersPortal(SydenorUrlProvider urlProvider)
        {
            string url = GetUrl(urlProvider, RidersPortalAuthUrl.Home.ToPublic());
            string prettyUrl = urlProvider.GetPrettyUrl(RidersPortalAuthUrl.Home);
            return new QRDialogViewModel(
                title: I18n.Get("RidersPortalQRDialogTitle"),
                message: I18n.Get("QRDialogMessage", prettyUrl),
                url: url
            );
        }
 
        /// <summary>
        /// Same title as CreateRidersPortal, but it points to the workout creation page.
        /// </summary>
        public static QRDialogViewModel CreateWorkoutCreator(SydenorUrlProvider urlProvider)
        {
            string url = GetUrl(urlProvider, RidersPortalAuthUrl.WorkoutCreate.ToPublic());
            string prettyUrl = urlProvider.GetPrettyUrl(RidersPortalAuthUrl.WorkoutCreate);
            return new QRDialogViewModel(
                title: I18n.Get("RidersPortalQRDialogTitle"),
                message: I18n.Get("QRDialogMessage", prettyUrl),
                url: url
            );
        }
 
        /// <summary>
        /// The entry is already a public URL, so it is passed without ToPublic.
        /// </summary>
        public static QRDialogViewModel CreateLoyaltyProgramme(SydenorUrlProvider urlProvider)
        {
            string url = GetUrl(urlProvider, AccountPortalPublicUrl.LoyaltyProgramme);
            string prettyUrl = urlProvider.GetPrettyUrl(AccountPortalPublicUrl.LoyaltyProgramme);
            return new QRDialogViewModel(
                title: I18n.Get("LoyaltyProgrammeQRDialogTitle"),
                message: I18n.Get("QRDialogMessage", prettyUrl),
                url: url
            );
        }

        /// <summary>
        /// Same pattern, pointing to the global challenge leaderboard.
        /// </summary>
        public static QRDialogViewModel CreateGlobalChallengeExploreMore(SydenorUrlProvider urlProvider)
        {
            string url = GetUrl(urlProvider, RidersPortalAuthUrl.GlobalChallengeLeaderboard.ToPublic());
            string prettyUrl = urlProvider.GetPrettyUrl(RidersPortalAuthUrl.GlobalChallengeLeaderboard);
            
            return new QRDialogViewModel(
                title: I18n.Get("GlobalChallengeDetailLeaderboardExploreMoreQRDialogTitle"),
                message: I18n.Get("QRDialogMessage", prettyUrl),
                url: url
            );
        }

        /// <summary>
        /// The caller's URL is used both in the message and in the QR code, with no pretty form.
        /// </summary>
        /// <summary>
        /// The leaderboard of one club challenge; its address holds the challenge id, so the
        /// message shows the full public URL.
        /// </summary>
        public static QRDialogViewModel CreateClubChallengeExploreMore(SydenorUrlProvider urlProvider, string challengeId)
        {
            // This method does not call GetUrl, so it checks the provider itself.
            if (urlProvider == null)
            {
                throw new ArgumentNullException(nameof(urlProvider));
            }

            // The challenge id is passed to GetPublicUrl along with the entry.
            string url = urlProvider.GetPublicUrl(RidersPortalAuthUrl.ClubChallengeLeaderboard.ToPublic(), challengeId).ToString();

            return new QRDialogViewModel(
                title: I18n.Get("ClubChallengeLeaderboardExploreMoreQRDialogTitle"),
                message: I18n.Get("QRDialogMessage", url),
                url: url
            );
        }

        /// <summary>
        /// Same pattern, pointing to the account deactivation page.
        /// </summary>
        public static QRDialogViewModel CreateDeactivateAccount(SydenorUrlProvider urlProvider)
        {
            string url = GetUrl(urlProvider, AccountPortalAuthUrl.DeactivateAccount.ToPublic());
            string prettyUrl = urlProvider.GetPrettyUrl(AccountPortalAuthUrl.DeactivateAccount);
            return new QRDialogViewModel(
                title: I18n.Get("aboutDeactivateAccount"),
                message: I18n.Get("QRDialogMessage", prettyUrl),
                url: url
            );
        }

        /// <summary>
        /// The caller's URL is shown and encoded as given; nothing is checked here.
        /// </summary>
        public static QRDialogViewModel CreateGlobalChallengeMoreInfo(string url)
        {
            return new QRDialogViewModel(
                title: I18n.Get("GlobalChallengeDetailMoreInfoQRDialogTitle"),
                message: I18n.Get("QRDialogMessage", url),
                url: url
            );
        }

        /// <summary>
        /// Same pattern, pointing to the friends page.
        /// </summary>
        public static QRDialogViewModel CreateFriends(SydenorUrlProvider urlProvider)
        {
            string url = GetUrl(urlProvider, RidersPortalAuthUrl.Friends.ToPublic());
            string prettyUrl = urlProvider.GetPrettyUrl(RidersPortalAuthUrl.Friends);

            return new QRDialogViewModel(
                title: I18n.Get("ManageFriendsQRDialogTitle"),
                message: I18n.Get("QRDialogMessage", prettyUrl),
                url: url);
        }
        
        /// <summary>
        /// A fixed link, shown and encoded unchanged, like CreateCompanionApp.
        /// </summary>
        public static QRDialogViewModel CreateTermsOfUse()
        {
            return new QRDialogViewModel(
                title: I18n.Get("TermsOfUseLinkTitle"),
                message: I18n.Get("QRDialogMessage", "https://bit.ly/SYDENOR-To-U"),
                url: "https://bit.ly/SYDENOR-To-U"
            );
        }

        /// <summary>
        /// The title is used as passed in, without an I18n lookup.
        /// </summary>
        public static QRDialogViewModel CreateFromStringUrl(string url, string title)
        {
            return new QRDialogViewModel(
                title: title,
                message: I18n.Get("QRDialogMessage", url),
                url: url
            );
        }
        
        /// <summary>
        /// Shared by most builders: it rejects a null provider, then turns the provider's public
        /// URL into a string.
        /// </summary>
        private static string GetUrl(SydenorUrlProvider urlProvider, SydenorPublicUrl publicUrl)
        {
            if (urlProvider == null)
            {
                throw new ArgumentNullException(nameof(urlProvider));
            }

            return urlProvider.GetPublicUrl(publicUrl).ToString();
        }
    }
}
