/*
 * Pushes each address in Cases through Screens.Push on one rig, without popping any of them. For
 * each it checks the type of the screen that comes back, that the screen is the top of the stack,
 * and that no exception has been logged so far. The rig registers each expected screen type with
 * its UXML read from the views folder. The constructor adds a fake user profile manager, a status
 * bar data context and a reflection probe updater, and hooks the log, which Dispose unhooks before
 * tearing the rest down.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Sydenor.Backend.Achievement.Content;
using Sydenor.Backend.ClubChallenge.Content;
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.Dashboard;
using Sydenor.Backend.Event.Invitation.Content;
using Sydenor.Backend.Friend.Content;
using Sydenor.Backend.GlobalChallenge.Content;
using Sydenor.Backend.LongTermChallenge.Content;
using Sydenor.Backend.TrainingPlan.Content;
using Sydenor.Backend.User;
using Sydenor.Backend.User.Model;
using Sydenor.UI;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.UIToolkit.Clubs;
using Sydenor.UI.UIToolkit.Detail;
using Sydenor.UI.UIToolkit.Detail.Collection;
using Sydenor.UI.UIToolkit.Detail.User;
using Sydenor.UI.UIToolkit.Garage;
using Sydenor.UI.UIToolkit.RideSettings.VirtualPartners;
using Sydenor.UI.UIToolkit.Search.RouteSearch;
using Sydenor.UI.UIToolkit.UserMenu;
using Sydenor.UI.Utils;
using UnityEngine;
using Object = UnityEngine.Object;
using UnityEngine.UIElements;
using Xunit;

namespace Sydenor.Tests.SydenorUI.Common
{
    /// <summary>
    /// The app's screen addresses, pushed through its navigation, open the screens that the code
    /// has for them, with their shipped views.
    /// </summary>
    [Collection("EngineLoop")]
    public class ScreenAddressResolverTests : IDisposable
    {
        /// <summary>
        /// Several addresses expect the same screen type, such as DetailContentScreen; the cases
        /// run in this order on one stack, each pushed on top of the last.
        /// </summary>
        private static readonly (IScreenAddress address, Type screen)[] Cases =
        {
            (new UserMenuScreenAddress(), typeof(UserMenuScreen)),
            (new FriendsOverviewScreenAddress(), typeof(DetailContentScreen)),
            (new AchievementsScreenAddress(), typeof(DetailContentScreen)),
            (new AchievementDetailScreenAddress("achievement-1"), typeof(DetailContentScreen)),
            (new UserDetailScreenAddress("fb-2"), typeof(UserDetailScreen)),
            (new TrainingPlanDetailScreenAddress(7), typeof(DetailContentScreen)),
            (new CollectionDetailScreenAddress("alps", "Route"), typeof(CollectionScreen)),
            (new EventInvitationDetailScreenAddress("invitation-1"), typeof(DetailContentScreen)),
            (new PowerControlWorkoutDetailScreenAddress(), typeof(DetailContentScreen)),
            (new SlopeControlWorkoutDetailScreenAddress(), typeof(DetailContentScreen)),
            (new LongTermChallengeDetailScreenAddress("long-1"), typeof(DetailContentScreen)),
            (new GlobalChalleneDetailScreenAddress(), typeof(DetailContentScreen)),
            (new SwimLaneDetailScreenAddress("lane-1"), typeof(CollectionScreen)),
            (new VirtualPartnerSelectionScreenAddress(3), typeof(VirtualPartnerSelectionScreen)),
            (new SearchRoutesScreenAddress(), typeof(RouteSearchScreen)),
            (new ClubChallengeScreenAddress("challenge-1"), typeof(ClubChallengeDetailScreen)),
            (new ClubChallengeMembersScreenAddress("challenge-1"), typeof(ClubChallengeMembersScreen)),
            (new ClubChallengeLeaderboardScreenAddress("challenge-1"), typeof(ClubChallengeLeaderboardScreen)),
            (new BasicScreenAddress(ScreenType.AvatarPresets), typeof(AvatarPresetSetupScreen)),
            // The garage by a plain address (the profile's Customization; the user menu, the gender selection and the show-garage link take the same path).
            (new BasicScreenAddress(ScreenType.Customization), typeof(GarageScreen)),
        };

        /// <summary>
        /// Distinct registers each screen type once; the view path is Screens/&lt;type
        /// name&gt;.uxml under the views folder, so a type with no such file makes File.ReadAllText
        /// throw while the test class is being built.
        /// </summary>
        private readonly UIRig rig = new UIRig(Cases.Select(c => c.screen).Distinct()
            .Select(type => (type, File.ReadAllText(Path.Combine(VisualTreeAsset.ViewsFolder, "Screens", type.Name + ".uxml"))))
            .ToArray());

        /// <summary>
        /// The list is shared by all cases, so the first case whose push logs an exception fails
        /// the test at that case.
        /// </summary>
        private readonly List<string> exceptions = new List<string>();

        // The scene's reflection probe, which the avatar presets' rider preview re-renders.
        private readonly GameObject probe = new GameObject("ReflectionProbe");

        public ScreenAddressResolverTests()
        {
            // The status bar that the content screens carry reads the UIController's data context.
            // The user card closes itself when its user is not found, so the backend knows fb-2.
            rig.Services[typeof(IUserProfileManager)] = Fake.Of<IUserProfileManager>(("GetUser", _ => rig.User),
                ("SearchUser", _ => Task.FromResult(new List<IPublicUserProfile> { new BffPublicUserProfile { FirebaseUid = "fb-2", Username = "ben" } })));
            // The property is set through reflection with a StatusBarContext made without running
            // any constructor, so all its fields hold their default values.
            typeof(UIController).GetProperty(nameof(UIController.StatusBarDataContext)).SetValue(rig.Controller, RuntimeHelpers.GetUninitializedObject(typeof(StatusBarContext)));
            // UIRig.Set fills the updater's _reflectionProbe field with a ReflectionProbe on the
            // same GameObject.
            UIRig.Set(probe.AddComponent<ReflectionProbeUpdater>(), "_reflectionProbe", probe.AddComponent<ReflectionProbe>());
            // The threaded callback also receives messages logged off the main thread.
            Application.logMessageReceivedThreaded += OnLog;
        }

        public void Dispose()
        {
            Application.logMessageReceivedThreaded -= OnLog;
            Object.DestroyImmediate(probe);
            // Instance is set back to null once the probe's GameObject is destroyed, so the static
            // no longer refers to the destroyed updater.
            ReflectionProbeUpdater.Instance = null;
            rig.Dispose();
        }

        private void OnLog(string message, string stackTrace, LogType type)
        {
            // Only exceptions are collected; errors and warnings logged by the screens do not fail
            // the test.
            if (type == LogType.Exception)
                exceptions.Add(message + "\n" + stackTrace);
        }

        [Fact]
        public void EachAddressOpensItsScreen()
        {
            foreach (var (address, screenType) in Cases)
            {
                var screen = Screens.Push(address);
                // Two frames run before the checks, so exceptions logged while the screen is built
                // during those frames are caught too.
                UIRig.Frames(2);

                Assert.IsType(screenType, screen);
                Assert.Same(screen, rig.Stack.TopScreen);
                Assert.Empty(exceptions);
            }
        }
    }
}
