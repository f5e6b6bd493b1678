/*
 * Builds the ordered list of dashboard tutorial steps. Message steps carry a title and
 * description, and click steps carry only a description. Most steps also carry a lookup that finds
 * the element to highlight in the toolkit root of the screen passed in. One step instead finds a
 * legacy component through the screen's transform. Social steps are added only when the user is
 * known not to be a minor, and the news steps always close the list.
 */
using System.Collections.Generic;
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.Translation;
using Sydenor.Backend.User;
using Sydenor.Backend.User.Util;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.Workout.Common;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.DashboardTutorial
{
    public static class DashboardTutorialStepsFactory
    {
        /// <summary>
        /// Takes the profile manager only to decide whether the social steps are included, and
        /// returns nineteen steps for a minor or unknown user and twenty-three otherwise.
        /// </summary>
        public static List<DashboardTutorialStep> Create(IUserProfileManager userProfileManager)
        {
            // A missing manager, a missing user or a null result all fall back to true, so an
            // unknown user is treated as a minor and gets no social steps.
            var isMinor = userProfileManager?.GetUser()?.IsMinor() ?? true;
            // List order is step order. Each click step that targets a menu button is followed by
            // the message steps for that section, such as routes, then route detail, then route
            // search.
            var steps = new List<DashboardTutorialStep>
            {
                new DashboardTutorialMessageStep
                {
                    // Text is looked up once, here, so each step keeps the strings returned while
                    // Create runs.
                    Title = I18n.Get("tutorialHomeTitle"),
                    Description = I18n.Get("tutorialHomeDescription"),
                },
                new DashboardTutorialMessageStep
                {
                    Title = I18n.Get("tutorialHomeStatusBarTitle"),
                    Description = I18n.Get("tutorialHomeStatusBarUpdatedDescription"),
                    GetHighlightedView = screen =>
                    {
                        // For a screen that is not a toolkit screen the root is null, so the
                        // target has both parts null and IsEmpty is true.
                        var root = ScreenRoot(screen);
                        return new DashboardTutorialStep.TargetView(null, root?.Q("StatusBar"));
                    },
                    ExtendedOutline = true,
                },
                new DashboardTutorialMessageStep
                {
                    Title = I18n.Get("tutorialStatusBarClubChatTitle"),
                    Description = I18n.Get("tutorialStatusBarClubChatDescription"),
                    GetHighlightedView = screen =>
                    {
                        var root = ScreenRoot(screen);
                        // The chat background is searched only inside the status bar element, and
                        // the result is null if either name is not found.
                        return new DashboardTutorialStep.TargetView(null, root?.Q("StatusBar")?.Q("ChatBackground"));
                    },
                    ExtendedOutline = true,
                },
                new DashboardTutorialMessageStep
                {
                    Title = I18n.Get("tutorialStatusBarTrainingStatusTitle"),
                    Description = I18n.Get("tutorialStatusBarTrainingStatusDescription"),
                    GetHighlightedView = screen =>
                    {
                        var root = ScreenRoot(screen);
                        // This step and the route-search step are the only ones that set the skip
                        // flag, so their target may be missing without blocking the tutorial.
                        return new DashboardTutorialStep.TargetView(null, root?.Q("StatusBar")?.Q("TrainingScoreBackground"));
                    },
                    SkipWhenHighlightedViewIsNotVisible = true,
                    ExtendedOutline = true,
                },
                new DashboardTutorialClickStep
                {
                    Description = I18n.Get("tutorialTapMenuDescription"),
                    GetHighlightedView = screen =>
                    {
                        var root = ScreenRoot(screen);
                        // Targets the avatar image inside the content menu rather than the whole
                        // menu, with the wider outline.
                        return new DashboardTutorialStep.TargetView(null, root?.Q("ContentMenu")?.Q("AvatarImage"));
                    },
                    ExtendedOutline = true,
                },
                new DashboardTutorialClickStep
                {
                    Description = I18n.Get("tutorialTapMenuProfile"),
                    GetHighlightedView = screen =>
                    {
                        var root = ScreenRoot(screen);
                        // Unlike the menu buttons, Profile is searched from the root, not inside
                        // ContentMenu, and the default outline is kept.
                        return new DashboardTutorialStep.TargetView(null, root?.Q("Profile"));
                    },
                },
                new DashboardTutorialMessageStep
                {
                    Title = I18n.Get("tutorialTapMenuProfileTitle"),
                    Description = I18n.Get("tutorialTapMenuProfileDescription"),
                },
                new DashboardTutorialClickStep
                {
                    Description = I18n.Get("tutorialTapBackToHomeButton"),
                    GetHighlightedView = screen =>
                        new DashboardTutorialStep.TargetView(ScreenTransform(screen)?.GetComponentInChildren<UIIconButton>(), null),
                    ExtendedOutline = true,
                },
                new DashboardTutorialClickStep
                {
                    Description = I18n.Get("tutorialTapViewChallenges"),
                    GetHighlightedView = screen =>
                    {
                        var root = ScreenRoot(screen);
                        // Each section button is found by name inside ContentMenu, so renaming a
                        // button in the layout makes its target empty.
                        return new DashboardTutorialStep.TargetView(null, root?.Q("ContentMenu")?.Q("ChallengeButton"));
                    },
                },
                new DashboardTutorialMessageStep
                {
                    Title = I18n.Get("tutorialChallengeTitle"),
                    Description = I18n.Get("tutorialChallengeDescription"),
                },
                new DashboardTutorialClickStep
                {
                    Description = I18n.Get("tutorialTapRouteLibrary"),
                    GetHighlightedView = screen =>
                    {
                        var root = ScreenRoot(screen);
                        return new DashboardTutorialStep.TargetView(null, root?.Q("ContentMenu")?.Q("RoutesButton"));
                    },
                },
                new DashboardTutorialMessageStep
                {
                    Title = I18n.Get("tutorialRoutesDetailTitle"),
                    Description = I18n.Get("tutorialRoutesDetailDescription"),
                },
                new DashboardTutorialMessageStep
                {
                    Title = I18n.Get("tutorialRoutesSearchTitle"),
                    Description = I18n.Get("tutorialRoutesSearchDescription"),
                    GetHighlightedView = screen =>
                    {
                        var root = ScreenRoot(screen);
                        // Finds the route-search tile by a content-container address on the
                        // dashboard's root address rather than by element name. This step is also
                        // marked to be scrolled into view.
                        return new DashboardTutorialStep.TargetView(null, root?.AssertQTile(new ContentContainerAddress("DashboardScreen", null, AddressType.RootAddress).WithComponent("RoutesMenu", "CustomTile", "route-search")));
                    },
                    SkipWhenHighlightedViewIsNotVisible = true,
                    ScrollToHighlightedView = true,
                },
                new DashboardTutorialClickStep
                {
                    Description = I18n.Get("tutorialTapUpcomingEvents"),
                    GetHighlightedView = screen =>
                    {
                        var root = ScreenRoot(screen);
                        return new DashboardTutorialStep.TargetView(null, root?.Q("ContentMenu")?.Q("EventsButton"));
                    },
                },
                new DashboardTutorialMessageStep
                {
                    Title = I18n.Get("tutorialUpcomingEventsDetailTitle"),
                    Description = I18n.Get("tutorialUpcomingEventsDetailDescription"),
                },
                new DashboardTutorialClickStep
                {
                    Description = I18n.Get("tutorialTapViewWorkouts"),
                    GetHighlightedView = screen =>
                    {
                        var root = ScreenRoot(screen);
                        return new DashboardTutorialStep.TargetView(null, root?.Q("ContentMenu")?.Q("WorkoutsButton"));
                    },
                },
                new DashboardTutorialMessageStep
                {
                    Title = I18n.Get("tutorialViewWorkoutsTitle"),
                    Description = I18n.Get("tutorialViewWorkoutsDescription"),
                },
            };
            // The next four steps exist only for adults. For a minor or unknown user the list goes
            // straight from workouts to news.
            if (!isMinor)
            {
                // The social button step precedes the social overview and then the club and
                // community steps.
                steps.Add(new DashboardTutorialClickStep
                {
                    Description = I18n.Get("tutorialTapSocial"),
                    GetHighlightedView = screen =>
                    {
                        var root = ScreenRoot(screen);
                        return new DashboardTutorialStep.TargetView(null, root?.Q("ContentMenu")?.Q("SocialButton"));
                    },
                });
                steps.Add(new DashboardTutorialMessageStep
                {
                    Title = I18n.Get("tutorialSocialTitle"),
                    Description = I18n.Get("tutorialSocialDescription"),
                });
                steps.Add(new DashboardTutorialMessageStep
                {
                    Title = I18n.Get("tutorialSocialClubTitle"),
                    Description = I18n.Get("tutorialSocialClubDescription"),
                    GetHighlightedView = screen =>
                    {
                        var root = ScreenRoot(screen);
                        // Highlights the scroll view inside the Clubs container found by address,
                        // and asks for it to be scrolled into view.
                        return new DashboardTutorialStep.TargetView(
                            null, 
                            root?.AssertQContainer(new ContentContainerAddress("DashboardScreen", null, AddressType.RootAddress).WithComponent("Clubs"))?.Q("ScrollView"));
                    },
                    ScrollToHighlightedView = true,
                });
                steps.Add(new DashboardTutorialMessageStep
                {
                    Title = I18n.Get("tutorialSocialCommunitiesTitle"),
                    Description = I18n.Get("tutorialSocialCommunitiesDescription"),
                    GetHighlightedView = screen =>
                    {
                        var root = ScreenRoot(screen);
                        // Same pattern as the club step, but for the Communities container.
                        return new DashboardTutorialStep.TargetView(
                            null, 
                            root?.AssertQContainer(new ContentContainerAddress("DashboardScreen", null, AddressType.RootAddress).WithComponent("Communities"))?.Q("ScrollView"));
                    },
                    ScrollToHighlightedView = true,
                });
            }

            // The news steps are added after the conditional block, so they are the last two steps
            // in both variants.
            steps.Add(new DashboardTutorialClickStep
            {
                Description = I18n.Get("tutorialTapNew"),
                GetHighlightedView = screen =>
                {
                    var root = ScreenRoot(screen);
                    return new DashboardTutorialStep.TargetView(null, root?.Q("ContentMenu")?.Q("NewsButton"));
                },
            });
            steps.Add(new DashboardTutorialMessageStep
            {
                Title = I18n.Get("tutorialNewTitle"),
                Description = I18n.Get("tutorialNewDescription"),
            });

            // A new list is built on each call, so callers can change it without affecting later
            // calls.
            return steps;
        }

        /// <summary>
        /// Resolves the toolkit root for element lookups, and is null when the screen is null or
        /// not a toolkit screen.
        /// </summary>
        private static VisualElement ScreenRoot(IScreen screen)
        {
            return (screen as UitkScreen)?.RootVisualElement;
        }

        /// <summary>
        /// Used only by the back-to-home step. It finds the first icon button component under the
        /// screen's transform with Unity's child search and passes it as the legacy view with no
        /// element.
        /// </summary>
        private static UnityEngine.Transform ScreenTransform(IScreen screen)
        {
            // Null when the screen is null, which leaves that step with an empty target.
            return screen?.transform;
        }
    }
}
