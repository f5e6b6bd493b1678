/*
 * Maps a screen address to a screen object in three stages chained with ??. First comes a match on
 * the address's own type. Next are the legacy profile and career detail screens built with
 * UIScreen.CreateScreen. Last is a switch over ScreenType that asks UitkScreensManager for the
 * matching screen class. The first non-null result wins. The last stage throws for any ScreenType
 * it does not list, so the order of the stages decides which screen an address gets.
 */
using System;
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.User.Content;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.Common.Screens;
using Sydenor.UI.Dashboard;
using Sydenor.UI.Garage;
using Sydenor.UI.National;
using Sydenor.UI.Search;
using Sydenor.UI.Social;
using Sydenor.UI.Social.Clubs;
using Sydenor.UI.Tutorial;
using Sydenor.UI.UIToolkit;
using Sydenor.UI.UIToolkit.Clubs;
using Sydenor.UI.UIToolkit.Detail;
using Sydenor.UI.UIToolkit.Detail.Collection;
using Sydenor.UI.UIToolkit.Detail.User;
using Sydenor.UI.UIToolkit.Device;
using Sydenor.UI.UIToolkit.Dashboard;
using Sydenor.UI.UIToolkit.Ftp;
using Sydenor.UI.UIToolkit.Garage;
using Sydenor.UI.UIToolkit.Login;
using Sydenor.UI.UIToolkit.Notifications;
using Sydenor.UI.UIToolkit.QuestLog;
using Sydenor.UI.UIToolkit.Search;
using Sydenor.UI.UIToolkit.Search.RouteSearch;
using Sydenor.UI.UIToolkit.Search.Sort;
using Sydenor.UI.UIToolkit.Search.WorkoutSearch;
using Sydenor.UI.UIToolkit.Social;
using Sydenor.UI.UIToolkit.Social.Club;
using Sydenor.UI.UIToolkit.Tutorial;
using Sydenor.UI.UIToolkit.UserMenu;
using Sydenor.UI.UIToolkit.UserProfile;
using Sydenor.UI.UIToolkit.Video;
using Sydenor.UI.UIToolkit.WeeklyGoals;
using Sydenor.UI.UserProfile;
using Sydenor.UI.UserProfile.AvatarSetup;
using Sydenor.UI.UserProfile.Career;
using PeldaRia.UI;

namespace Sydenor.UI.Common.AddressableScreens
{
    public class ScreenAddressResolver
    {
        /// <summary>
        /// Example: a SearchScreenAddress yields SearchScreen whatever its ScreenType. A
        /// UserProfileScreenAddress yields the profile screen with its scroll-to-statistics flag
        /// applied. An address of type Route gets null from both earlier stages and ends in
        /// DetailContentScreen. Profile and CareerDetail are handled only by the legacy stage. If
        /// that stage ran after the final switch, they would throw instead.
        /// </summary>
        public IScreen ResolveScreenAddress(IScreenAddress address) =>
            TryResolveScreenBySpecificAddress(address)
            ?? TryResolveLegacyScreen(address)
            ?? ResolveScreenForAddress(address);

        /// <summary>
        /// Several ScreenType values share one screen class. Route, Workout, Journey, Event and
        /// Ebook, their Action variants, Challenge, RideSummary and RideLeaderboard all map to
        /// DetailContentScreen. Collection and CollectionAction both map to CollectionScreen.
        /// AvatarPreview alone is built with UIRect.Create rather than UitkScreensManager. Any
        /// value not listed, Profile and CareerDetail included, throws ArgumentOutOfRangeException
        /// with a message naming this resolver and the address.
        /// </summary>
        private IScreen ResolveScreenForAddress(IScreenAddress address) =>
            address.ScreenType switch
            {
                ScreenType.Login => UitkScreensManager.Instance.InstantiateScreen<LoginScreen>(),
                ScreenType.Dashboard => UitkScreensManager.Instance.InstantiateScreen<DashboardContentScreen>(),
                ScreenType.WorkoutFtpSetup => UitkScreensManager.Instance.InstantiateScreen<WorkoutFtpSettingsScreen>(),
                ScreenType.StructuredSearch => UitkScreensManager.Instance.InstantiateScreen<
                    WorkoutSearchFiltersScreen>(),
                ScreenType.NotificationScreen => UitkScreensManager.Instance.InstantiateScreen<NotificationScreen>(),
                ScreenType.Sorting => UitkScreensManager.Instance.InstantiateScreen<SortingScreen>(),
                ScreenType.TrainingPlan => UitkScreensManager.Instance.InstantiateScreen<TrainingPlansScreen>(),
                ScreenType.Trophies => UitkScreensManager.Instance.InstantiateScreen<TrophiesScreen>(),

                ScreenType.Route => UitkScreensManager.Instance.InstantiateScreen<DetailContentScreen>(),
                ScreenType.RouteAction => UitkScreensManager.Instance.InstantiateScreen<DetailContentScreen>(),
                ScreenType.Workout => UitkScreensManager.Instance.InstantiateScreen<DetailContentScreen>(),
                ScreenType.WorkoutAction => UitkScreensManager.Instance.InstantiateScreen<DetailContentScreen>(),
                ScreenType.Journey => UitkScreensManager.Instance.InstantiateScreen<DetailContentScreen>(),
                ScreenType.JourneyAction => UitkScreensManager.Instance.InstantiateScreen<DetailContentScreen>(),
                ScreenType.Event => UitkScreensManager.Instance.InstantiateScreen<DetailContentScreen>(),
                ScreenType.EventAction => UitkScreensManager.Instance.InstantiateScreen<DetailContentScreen>(),
                ScreenType.Challenge => UitkScreensManager.Instance.InstantiateScreen<DetailContentScreen>(),
                ScreenType.Ebook => UitkScreensManager.Instance.InstantiateScreen<DetailContentScreen>(),
                ScreenType.EbookAction => UitkScreensManager.Instance.InstantiateScreen<DetailContentScreen>(),
                ScreenType.Collection => UitkScreensManager.Instance.InstantiateScreen<CollectionScreen>(),
                ScreenType.CollectionAction => UitkScreensManager.Instance.InstantiateScreen<CollectionScreen>(),

                ScreenType.RideSummary => UitkScreensManager.Instance.InstantiateScreen<DetailContentScreen>(),

                ScreenType.RideLeaderboard => UitkScreensManager.Instance.InstantiateScreen<DetailContentScreen>(),

                ScreenType.UserDetail => UitkScreensManager.Instance.InstantiateScreen<UserDetailScreen>(),
                ScreenType.UserMenu => UitkScreensManager.Instance.InstantiateScreen<UserMenuScreen>(),
                ScreenType.AvatarPreview => UIRect.Create<AvatarPreviewScreen>(),
                ScreenType.Video => UitkScreensManager.Instance.InstantiateScreen<VideoPlayerScreen>(),

                ScreenType.GenderSelection => UitkScreensManager.Instance.InstantiateScreen<GenderSelectionScreen>(),
                ScreenType.SydenorPresets => UitkScreensManager.Instance.InstantiateScreen<SydenorPresetsScreen>(),
                ScreenType.AvatarPreset => UitkScreensManager.Instance.InstantiateScreen<AvatarPresetSetupScreen>(),
                ScreenType.WelcomeToSydenor => UitkScreensManager.Instance.InstantiateScreen<WelcomeToSydenorScreen>(),
                ScreenType.WeeklyGoals => UitkScreensManager.Instance.InstantiateScreen<WeeklyGoalsScreen>(),

                ScreenType.ClubDetail => UitkScreensManager.Instance.InstantiateScreen<ClubDetailScreen>(),
                ScreenType.ClubLeaderboard => UitkScreensManager.Instance.InstantiateScreen<ClubLeaderboardScreen>(),
                ScreenType.ClubMembers => UitkScreensManager.Instance.InstantiateScreen<GroupMembersScreen>(),
                ScreenType.CommunityDetail => UitkScreensManager.Instance.InstantiateScreen<CommunityDetailScreen>(),

                ScreenType.QuestLog => UitkScreensManager.Instance.InstantiateScreen<QuestLogScreen>(),

                ScreenType.Garage => UitkScreensManager.Instance.InstantiateScreen<GarageScreen>(),

                ScreenType.ClubChallengeDetail => UitkScreensManager.Instance.InstantiateScreen<
                    ClubChallengeDetailScreen>(),
                ScreenType.ClubChallengeMembers => UitkScreensManager.Instance.InstantiateScreen<
                    ClubChallengeMembersScreen>(),
                ScreenType.ClubChallengeLeaderboard => UitkScreensManager.Instance.InstantiateScreen<
                    ClubChallengeLeaderboardScreen>(),
                ScreenType.Devices => UitkScreensManager.Instance.InstantiateScreen<DevicesScreen>(),

                _ => throw new ArgumentOutOfRangeException(nameof (address),
                    $"Resolver {GetType().FullName} is unable to resolve screen address {address}")
            };

        /// <summary>
        /// Checked first and decided by the address's runtime type, not its ScreenType. It returns
        /// null for every other address, so the chain goes on.
        /// </summary>
        private static IScreen TryResolveScreenBySpecificAddress(IScreenAddress address) =>
            address switch
            {
                SearchScreenAddress _ => UitkScreensManager.Instance.InstantiateScreen<SearchScreen>(),
                _ => null
            };

        /// <summary>
        /// Returns null for anything but a UserProfileScreenAddress or the Profile and CareerDetail
        /// types, which lets the ScreenType switch run.
        /// </summary>
        private static IScreen TryResolveLegacyScreen(IScreenAddress address)
        {
            // The type check comes before the ScreenType switch. A UserProfileScreenAddress
            // therefore always gets SetScrollToStats from its ScrollToStatistics value. A plain
            // address of type Profile gets a profile screen without that call.
            if (address is UserProfileScreenAddress profileScreenAddress)
            {
                // The profile screen passes ProfileScreenBase and ProfileScreenDesktop in both
                // pairs of type arguments. CareerDetail below passes four distinct types.
                var profileScreen = UIScreen
                    .CreateScreen<ProfileScreenBase, ProfileScreenDesktop, ProfileScreenBase, ProfileScreenDesktop>();
                profileScreen.SetScrollToStats(profileScreenAddress.ScrollToStatistics);
                return profileScreen;
            }

            return address.ScreenType switch
            {
                ScreenType.Profile => UIScreen
                    .CreateScreen<ProfileScreenBase, ProfileScreenDesktop, ProfileScreenBase,
                        ProfileScreenDesktop>(),
                ScreenType.CareerDetail => UIScreen
                    .CreateScreen<CareerDetailScreenBase, CareerDetailScreenDesktop, CareerDetailScreenMobile,
                        CareerDetailScreenAppleTv>(),
                _ => null
            };
        }
    }
}
