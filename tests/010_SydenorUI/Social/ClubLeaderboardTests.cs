/*
 * Opens the club leaderboard screen for "club-1" and checks that asking the screen to refresh
 * picks up a member added after the first load. The members come from a faked social client whose
 * list the test can change; the statistics come from a faked user client with no stats. Real
 * social and leaderboard managers are built on those fakes and put in the rig's services before
 * the screen is pushed. The test first waits for two rows, then adds a third member, asks for a
 * refresh and waits for three rows.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using SoldeTia.Bff.Client;
using SoldeTia.Bff.Model.Response;
using SoldeTia.Bff.Model.Response.UserStatistics;
using Sydenor.Backend.Career;
using Sydenor.Backend.Dashboard;
using Sydenor.Backend.Friend;
using Sydenor.Backend.Friend.Model;
using Sydenor.Backend.Social;
using Sydenor.Backend.Social.Club;
using Sydenor.Backend.Social.Content;
using Sydenor.Backend.User;
using Sydenor.Backend.User.Model;
using Sydenor.UI;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.UIToolkit.Social.Club;
using UnityEngine.UIElements;
using Xunit;

namespace Sydenor.Tests.SydenorUI.Social
{
    /// <summary>
    /// A club's leaderboard from its shipped view, opened by its address as the club detail does,
    /// with the app's own social and leaderboard managers reading the BFF's replies.
    /// </summary>
    [Collection("EngineLoop")]
    public class ClubLeaderboardTests : IDisposable
    {
        /// <summary>
        /// A new rig is built for each test, since xUnit makes a new class instance per test, with
        /// the screen's view read from the shipped views folder.
        /// </summary>
        private readonly UIRig rig = new UIRig((typeof(ClubLeaderboardScreen),
            File.ReadAllText(Path.Combine(VisualTreeAsset.ViewsFolder, "Screens", nameof(ClubLeaderboardScreen) + ".uxml"))));

        public void Dispose() => rig.Dispose();

        // A member who joins the club shows on the leaderboard when the club's content is updated.
        [Fact]
        public void AContainerUpdateShowsAMemberWhoJoinedMeanwhile()
        {
            // Every member is built with the Member role, so the club has no owner or admin rows.
            GroupUserContractData Member(string uid, string name) =>
                new GroupUserContractData { User = new PublicUserContractData { FirebaseUid = uid, UserName = name }, UserRole = GroupUserRole.Member };
            var members = new List<GroupUserContractData> { Member("fb-1", "anna"), Member("fb-2", "ben") };
            // The fake hands out a fresh copy of the list on each call, so a member added later is
            // seen only by the next fetch and not by a list already returned.
            var socialClient = Fake.Of<IBffSocialClient>(("GetGroupMembersAsync", _ => Task.FromResult(members.ToList())));
            // An empty stats dictionary means no member has statistics, so rows are expected to
            // show even without stats.
            var userClient = Fake.Of<IBffUserClient>(("GetUsersStatisticsAsync", _ => Task.FromResult(new UsersStatisticsContractData
            {
                UserStats = new Dictionary<string, UserStatsBatchItemContractData>(),
            })));
            var userProfiles = Fake.Of<IUserProfileManager>(("GetUser", _ => rig.User),
                ("GetUserAsync", _ => Task.FromResult<IUserProfile>(rig.User)));
            var friends = Fake.Of<IFriendManager>(("GetAllFriendsAsync", _ => Task.FromResult(new List<FriendData>())));
            // The career's uid "fb-1" is anna's, so the signed-in rider is one of the members.
            var career = new CareerManager("fb-1", null, null);
            rig.Services[typeof(SocialManager)] = new SocialManager(socialClient, userProfiles, career, rig.Messenger, null);
            rig.Services[typeof(ClubLeaderboardManager)] = new ClubLeaderboardManager(userClient, userProfiles, friends);
            // The status bar context is set through reflection rather than by a plain assignment.
            typeof(UIController).GetProperty(nameof(UIController.StatusBarDataContext)).SetValue(rig.Controller, new StatusBarContext());

            var screen = (ClubLeaderboardScreen)Screens.Push(new ClubLeaderboardScreenAddress("club-1"));
            var list = screen.RootVisualElement.Q("LeaderboardList");
            // Two rows mean the first load, of anna and ben, has finished; only after that is carl
            // added.
            Server.StandInServer.RunUntil(() => list.childCount == 2);

            members.Add(Member("fb-3", "carl"));
            ((Sydenor.UI.Common.Content.Screens.IAddressableScreen)screen).RequestContainerUpdate();
            // The loop polls for at most 200 rounds of 5 ms plus a frame, so about a second. If it
            // runs out, the assertion below still runs and reports the names it did find.
            for (int i = 0; i < 200 && list.childCount != 3; i++)
            {
                UIRig.Frames();
                Thread.Sleep(5);
            }

            // The names are sorted, so the check does not depend on the order in which the rows
            // are shown.
            Assert.Equal(new[] { "anna", "ben", "carl" }, list.Query<Label>("UserName").ToList().Select(l => l.text).OrderBy(n => n));
        }
    }
}
