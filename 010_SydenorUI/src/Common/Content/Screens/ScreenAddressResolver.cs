/*
 * Turns a screen address into a newly created screen. ResolveScreenAddress tries three steps in a
 * fixed order: a match on the address's runtime class, then the legacy screens built through
 * UIScreen.CreateScreen or a factory, and finally a switch on ScreenType. The first non-null
 * result is returned, so an address caught by an earlier step never reaches the later ones.
 * Screens come either from UitkScreensManager.Instance or from UIRect.Create, and an unmapped
 * ScreenType ends in an ArgumentOutOfRangeException. Nothing is cached: each call builds a new
 * screen.
 */
using System;
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.User.Content;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.Device;
using Sydenor.UI.GlobalChallenge.Dialogs;
using Sydenor.UI.Login;
using Sydenor.UI.UIToolkit;
using Sydenor.UI.UIToolkit.Clubs;
using Sydenor.UI.UIToolkit.Dashboard;
using Sydenor.UI.UIToolkit.Detail;
using Sydenor.UI.UIToolkit.Detail.Collection;
using Sydenor.UI.UIToolkit.Detail.User;
using Sydenor.UI.UIToolkit.Friends;
using Sydenor.UI.UIToolkit.Garage;
using Sydenor.UI.UIToolkit.Notifications;
using Sydenor.UI.UIToolkit.QuestLog;
using Sydenor.UI.UIToolkit.RideSettings.VirtualPartners;
using Sydenor.UI.UIToolkit.Search;
using Sydenor.UI.UIToolkit.Search.RouteSearch;
using Sydenor.UI.UIToolkit.Search.Sort;
using Sydenor.UI.UIToolkit.Social;
using Sydenor.UI.UIToolkit.Social.Club;
using Sydenor.UI.UIToolkit.Tutorial;
using Sydenor.UI.UIToolkit.UserMenu;
using Sydenor.UI.UIToolkit.UserProfile;
using Sydenor.UI.UIToolkit.Ftp;
using Sydenor.UI.UIToolkit.WeeklyGoals;
using Sydenor.UI.UserProfile;
using Sydenor.UI.UserProfile.AvatarSetup;
using Sydenor.UI.UserProfile.Career;
using Sydenor.UI.Common.VideoPlayer;
using Sydenor.UI.Workout.Search.FilterPanel;
using PeldaRia.UI;

namespace Sydenor.UI.Common.Content.Screens
{
    /// <summary>
    /// Holds no fields, so every instance resolves addresses the same way.
    /// </summary>
    public class ScreenAddressResolver
    {
        /// <summary>
        /// The order of the three steps decides the result. A SearchScreenAddress yields
        /// SearchScreen whatever its ScreenType, and a UserProfileScreenAddress yields a profile
        /// screen with its scroll flag applied before the ScreenType switch is consulted. Never
        /// returns null: either a screen or an exception.
        /// </summary>
        public IScreen ResolveScreenAddress(IScreenAddress address)
        {
            // Matching on the address's class comes first, so addresses that carry extra data in
            // their own type are handled before their ScreenType is looked at.
            IScreen screen = TryResolveScreenBySpecificAddress(address);
            if (screen != null)
                return screen;
            
            // A null result here means the address is not one of the legacy screen kinds, so
            // resolution falls through to the ScreenType switch.
            screen = TryResolveLegacyScreen(address);
            if (screen != null)
                return screen;

            // Last step; unlike the two before it, this one throws instead of returning null.
            return ResolveScreenForAddress(address);
        }

        IScreen ResolveScreenForAddress(IScreenAddress address)
        {
            // Several ScreenType values share one screen class. The screen is created without the
            // address, so this switch only chooses the class to instantiate.
            switch (address.ScreenType)
            {
                case ScreenType.Dashboard:
                    return UitkScreensManager.Instance.InstantiateScreen<DashboardContentScreen>();
                case ScreenType.WorkoutFtpSettings:
                    return UitkScreensManager.Instance.InstantiateScreen<WorkoutFtpSettingsScreen>();
                case ScreenType.WorkoutFilters:
                    // Built with UIRect.Create rather than the UI Toolkit screens manager, as are
                    // SimpleContent, AvatarPreview, the two GlobalChallenge dialogs and
                    // VideoPlayer below.
                    return UIRect.Create<WorkoutFilterOverlayScreen>();
                case ScreenType.Notifications:
                    return UitkScreensManager.Instance.InstantiateScreen<NotificationScreen>();
                case ScreenType.Sorting:
                    return UitkScreensManager.Instance.InstantiateScreen<SortingScreen>();
                case ScreenType.TrainingPlans:
                    return UitkScreensManager.Instance.InstantiateScreen<TrainingPlansScreen>();
                case ScreenType.Trophies:
                    return UitkScreensManager.Instance.InstantiateScreen<TrophiesScreen>();
                // All twenty ScreenType values from Workout through FriendsOverviewScreen resolve
                // to the same DetailContentScreen class.
                case ScreenType.Workout:
                case ScreenType.Route:
                case ScreenType.Event:
                case ScreenType.Challenge:
                case ScreenType.Race:
                case ScreenType.Tour:
                case ScreenType.ActivityScreen:
                case ScreenType.RecentActivities:
                case ScreenType.Explorer:
                case ScreenType.People:
                case ScreenType.RecordingLog:
                case ScreenType.TrainingPlanDetailScreen:
                case ScreenType.EventInvitationDetailScreen:
                case ScreenType.PowerControlWorkoutDetailScreen:
                case ScreenType.SlopeControlWorkoutDetailScreen:
                case ScreenType.LongTermChallengeDetailScreen:
                case ScreenType.GlobalChallengeDetailScreen:
                case ScreenType.AchievementsScreen:
                case ScreenType.AchievementDetailScreen:
                case ScreenType.FriendsOverviewScreen:
                    return UitkScreensManager.Instance.InstantiateScreen<DetailContentScreen>();
                // Workouts, Episode and the collection and swim-lane detail types all resolve to
                // CollectionScreen.
                case ScreenType.Workouts:
                case ScreenType.Episode:
                case ScreenType.CollectionDetailScreen:
                case ScreenType.SwimLaneDetailScreen:
                    return UitkScreensManager.Instance.InstantiateScreen<CollectionScreen>();
                case ScreenType.SimpleContent:
                    return UIRect.Create<SimpleContentScreen>();
                case ScreenType.Article:
                    // Article resolves to the same DetailContentScreen class as the grouped detail
                    // types above, through its own case.
                    return UitkScreensManager.Instance.InstantiateScreen<DetailContentScreen>();
                case ScreenType.Friend:
                    return UitkScreensManager.Instance.InstantiateScreen<FriendDetailScreen>();
                case ScreenType.UserDetailScreen:
                    return UitkScreensManager.Instance.InstantiateScreen<UserDetailScreen>();
                // GlobalChallengeMenu falls through to the UserMenu case, so both get
                // UserMenuScreen.
                case ScreenType.GlobalChallengeMenu:
                case ScreenType.UserMenu:
                    return UitkScreensManager.Instance.InstantiateScreen<UserMenuScreen>();
                case ScreenType.AvatarPreview:
                    return UIRect.Create<AvatarPreviewScreen>();
                case ScreenType.GlobalChallengeRewards:
                    return UIRect.Create<GlobalChallengeStageRewardScreen>();
                case ScreenType.GlobalChallengeDescription:
                    return UIRect.Create<GlobalChallengeDescriptionScreen>();
                case ScreenType.VideoPlayer:
                    return UIRect.Create<VideoPlayerScreen>();
                case ScreenType.AvatarSetup:
                    return UitkScreensManager.Instance.InstantiateScreen<GenderSelectionScreen>();
                case ScreenType.AvatarPreset:
                    return UitkScreensManager.Instance.InstantiateScreen<SydenorPresetsScreen>();
                case ScreenType.FirstRunTutorial:
                    return UitkScreensManager.Instance.InstantiateScreen<WelcomeToSydenorScreen>();
                case ScreenType.WeeklyGoals:
                    return UitkScreensManager.Instance.InstantiateScreen<WeeklyGoalsScreen>();
                case ScreenType.Club:
                    return UitkScreensManager.Instance.InstantiateScreen<ClubDetailScreen>();
                case ScreenType.ClubLeaderboard:
                    return UitkScreensManager.Instance.InstantiateScreen<ClubLeaderboardScreen>();
                case ScreenType.ClubMembers:
                    return UitkScreensManager.Instance.InstantiateScreen<GroupMembersScreen>();
                case ScreenType.Community:
                    return UitkScreensManager.Instance.InstantiateScreen<CommunityDetailScreen>();
                case ScreenType.QuestLog:
                    return UitkScreensManager.Instance.InstantiateScreen<QuestLogScreen>();
                case ScreenType.ClubMemberDetail:
                    return UitkScreensManager.Instance.InstantiateScreen<GroupMemberDetailScreen>();
                // MakeMeFit shares ClubChallengeDetailScreen with the club challenge detail type.
                case ScreenType.ClubChallengeDetailScreen:
                case ScreenType.MakeMeFit:
                    return UitkScreensManager.Instance.InstantiateScreen<ClubChallengeDetailScreen>();
                case ScreenType.ClubChallengeMembersScreen:
                    return UitkScreensManager.Instance.InstantiateScreen<ClubChallengeMembersScreen>();
                case ScreenType.ClubChallengeLeaderboardScreen:
                    return UitkScreensManager.Instance.InstantiateScreen<ClubChallengeLeaderboardScreen>();
                // Four garage and customization types all open GarageScreen.
                case ScreenType.Garage:
                case ScreenType.CustomizationMenu:
                case ScreenType.Customization:
                case ScreenType.GarageMain:
                    return UitkScreensManager.Instance.InstantiateScreen<GarageScreen>();
                case ScreenType.AvatarPresets:
                case ScreenType.AvatarPresetSetup:
                    return UitkScreensManager.Instance.InstantiateScreen<AvatarPresetSetupScreen>();
                case ScreenType.VirtualPartnerSelectionScreen:
                    return UitkScreensManager.Instance.InstantiateScreen<VirtualPartnerSelectionScreen>();
                case ScreenType.SearchRoutesScreen:
                    return UitkScreensManager.Instance.InstantiateScreen<RouteSearchScreen>();
            }
            // Reached by any ScreenType without a case above. Login, Profile, CareerDetail and
            // PairedDevices never get here because TryResolveLegacyScreen returns a screen for
            // them first. The message carries the resolver's full type name and the address's
            // string form.
            throw new ArgumentOutOfRangeException(nameof(address), $"Resolver {GetType().FullName} is unable to resolve screen address {address}");
        }

        /// <summary>
        /// Switches on the runtime type of the address, not on ScreenType. Any address that is not
        /// a SearchScreenAddress gives null, so the caller moves on to the next step.
        /// </summary>
        static IScreen TryResolveScreenBySpecificAddress(IScreenAddress address)
        {
            return address switch
            {
                SearchScreenAddress => UitkScreensManager.Instance.InstantiateScreen<SearchScreen>(),
                _ => null
            };
        }

        /// <summary>
        /// Creates the older screens through UIScreen.CreateScreen, whose four type arguments are a
        /// base class followed by three concrete variants, or through PairedDevicesScreenFactory.
        /// Returns null for every other address.
        /// </summary>
        static IScreen TryResolveLegacyScreen(IScreenAddress address)
        {
            // Checked before the ScreenType switch so that the address's ScrollToStatistics value
            // reaches the screen through SetScrollToStats. A plain address with ScreenType.Profile
            // gets the same screen classes without that call.
            if (address is UserProfileScreenAddress profileAddress)
            {
                var screen = UIScreen.CreateScreen<ProfileScreenBase, ProfileScreenDesktop, ProfileScreenBase, ProfileScreenDesktop>();
                screen.SetScrollToStats(profileAddress.ScrollToStatistics);
                return screen;
            }
            
            // Only Login, Profile, CareerDetail and PairedDevices are handled here; any other
            // ScreenType returns null.
            return address.ScreenType switch
            {
                ScreenType.Login => UIScreen.CreateScreen<LoginScreenBase, LoginScreenDesktop, LoginScreenMobile, LoginScreenAppleTv>(),
                ScreenType.Profile => UIScreen.CreateScreen<ProfileScreenBase, ProfileScreenDesktop, ProfileScreenBase, ProfileScreenDesktop>(),
                ScreenType.CareerDetail => UIScreen.CreateScreen<CareerDetailScreenBase, CareerDetailScreenDesktop, CareerDetailScreenMobile, CareerDetailScreenAppleTv>(),
                ScreenType.PairedDevices => PairedDevicesScreenFactory.CreateScreen(),
                _ => null,
            };
        }
    }
}
