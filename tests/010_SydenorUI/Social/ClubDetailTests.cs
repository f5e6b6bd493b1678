/*
 * Opens ClubDetailScreen by ClubDetailScreenAddress, backed by a real SocialManager and
 * ClubLeaderboardManager over Fake BFF clients. A Fake IUserProfileManager serves profiles and
 * online status, and the UIController's status bar context is set by reflection. The first test
 * checks the header, member count, feed and online members. It then clears and restores the
 * viewer's membership, reloading the container each time, and checks the feed shows its post only
 * once. The second opens the club at a post id missing from the first feed page, holds the next
 * page while it submits a post, then answers the page. It checks that the post's token is not
 * cancelled and that no further page is asked for.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using SoldeTia.Bff.Client;
using SoldeTia.Bff.Model.Response;
using Sydenor.Backend.Career;
using Sydenor.Backend.Dashboard;
using Sydenor.Backend.Friend;
using Sydenor.Backend.Social;
using Sydenor.Backend.Social.Club;
using Sydenor.Backend.Social.Content;
using Sydenor.Backend.User;
using Sydenor.Backend.User.Model;
using Sydenor.UI;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.UIToolkit.Detail;
using UnityEngine.UIElements;
using Xunit;

namespace Sydenor.Tests.SydenorUI.Social
{
    /// <summary>
    /// A club's detail page from its shipped view, opened by its address as the club tiles do,
    /// with the app's own social manager reading the BFF's replies.
    /// </summary>
    [Collection("EngineLoop")]
    public class ClubDetailTests : IDisposable
    {
        /// <summary>
        /// The shipped layout is read from ViewsFolder/Screens/ClubDetailScreen.uxml, so the test
        /// covers the real element names.
        /// </summary>
        private readonly UIRig rig = new UIRig((typeof(ClubDetailScreen),
            File.ReadAllText(Path.Combine(VisualTreeAsset.ViewsFolder, "Screens", nameof(ClubDetailScreen) + ".uxml"))));

        public void Dispose() => rig.Dispose();

        [Fact]
        public void AClubsDetailListsItsMembersAndFeedPostsOnceAfterLeavingAndJoining()
        {
            // anna's uid fb-1 matches the CareerManager below, which makes her the viewing member.
            // ben is the other member.
            var anna = new PublicUserContractData { FirebaseUid = "fb-1", UserName = "anna" };
            var ben = new PublicUserContractData { FirebaseUid = "fb-2", UserName = "ben" };
            var club = new ClubDetailContractData
            {
                Id = "club-1", Name = "Harbour Riders", Tag = "HBR", MembersCount = 2, ApprovalStatus = GroupApprovalStatus.Approved,
                ClubUserData = new GroupUserContractData { User = anna, UserRole = GroupUserRole.Member },
            };
            var members = new List<GroupUserContractData>
            {
                new GroupUserContractData { User = anna, UserRole = GroupUserRole.Member },
                new GroupUserContractData { User = ben, UserRole = GroupUserRole.Owner },
            };
            var feed = new GroupFeedContractData
            {
                Data = new List<GroupFeedItemContractData>
                {
                    new GroupFeedItemContractData { Id = "p1", GroupId = "club-1", Author = ben, Content = "Sunday ride at nine", CreatedAt = DateTime.UtcNow },
                },
                Cursors = new GroupFeedCursorsContractData(),
            };
            // Each member returns the same object on every call, so the reloads later in the test
            // get the same club, members and feed.
            var socialClient = Fake.Of<IBffSocialClient>(
                ("GetClubDetailAsync", _ => Task.FromResult(club)),
                ("GetGroupMembersAsync", _ => Task.FromResult(members)),
                ("GetGroupFeedAsync", _ => Task.FromResult(feed)));
            // GetByUidAsync and SearchUser look profiles up here. A uid outside fb-1 and fb-2
            // would throw a KeyNotFoundException inside the fake.
            var profiles = members.Select(m => m.User).ToDictionary(u => u.FirebaseUid,
                u => (IPublicUserProfile)new BffPublicUserProfile { FirebaseUid = u.FirebaseUid, Username = u.UserName });
            rig.User.Age = 30;
            // Only fb-2 has a status entry, and it is Online, so ben is the one member the list
            // shows.
            var userProfiles = Fake.Of<IUserProfileManager>(
                ("GetUser", _ => rig.User),
                ("GetUserAsync", _ => Task.FromResult<IUserProfile>(rig.User)),
                ("GetByUidAsync", a => Task.FromResult(profiles[(string)a[0]])),
                ("SearchUser", a => Task.FromResult(((List<string>)a[0]).Select(id => profiles[id]).ToList())),
                ("GetUsersStatusAsync", _ => Task.FromResult(new List<UserStatusData>
                {
                    new UserStatusData(new UserStatusContractData { FirebaseUid = "fb-2", OnlineState = UserOnlineStateTypeContractData.Online }),
                })));
            var career = new CareerManager("fb-1", null, null);
            rig.Services[typeof(IUserProfileManager)] = userProfiles;
            rig.Services[typeof(CareerManager)] = career;
            rig.Services[typeof(SocialManager)] = new SocialManager(socialClient, userProfiles, career, rig.Messenger, null);
            rig.Services[typeof(ClubLeaderboardManager)] = new ClubLeaderboardManager(Fake.Of<IBffUserClient>(), userProfiles, Fake.Of<IFriendManager>());
            // The status bar context is set through reflection on the property, not by a plain
            // assignment.
            typeof(UIController).GetProperty(nameof(UIController.StatusBarDataContext)).SetValue(rig.Controller, new StatusBarContext());

            // Pushed by address, as a club tile opens it, and cast back to reach its root element.
            var screen = (ClubDetailScreen)Screens.Push(new ClubDetailScreenAddress("club-1"));
            // Runs until at least one feed message and one member item exist. Both arrive from
            // separate replies.
            Server.StandInServer.RunUntil(() => screen.RootVisualElement.Q<Label>("FeedMessage") != null && screen.RootVisualElement.Q("MemberItemsList").childCount > 0);

            var root = screen.RootVisualElement;
            // The club name "Harbour Riders" shows upper-cased in the header.
            Assert.Equal("HARBOUR RIDERS", root.Q("Header").Q<Label>("Name").text);
            Assert.Equal("2 members", root.Q<Label>("MembersLabel").text);
            Assert.Equal(new[] { "Sunday ride at nine" }, root.Query<Label>("FeedMessage").ToList().Select(l => l.text));
            Assert.Equal("ben", root.Q<Label>("FeedAuthor").text);
            // A member sees the club's members who are online.
            var member = root.Q("MemberItemsList").Children().Single();
            // The single child is ben. anna, who has no status entry, is not listed.
            Assert.Equal("ben", member.Q<Label>("UserName").text);
            Assert.Equal("Online", member.Q<Label>("Status").text);

            // Leaving and joining again (each reloads the page) shows the feed once.
            foreach (var membership in new[] { null, club.ClubUserData })
            {
                club.ClubUserData = membership;
                ((Sydenor.UI.Common.Content.Screens.IAddressableScreen)screen).RequestContainerUpdate();
                // Ten frames after each update let the reload finish before the next membership
                // change.
                UIRig.Frames(10);
            }
            // After two reloads there is still exactly one label, so the feed was replaced, not
            // appended.
            Assert.Equal(new[] { "Sunday ride at nine" }, root.Query<Label>("FeedMessage").ToList().Select(l => l.text));
        }

        // A member opens a club at a linked post further down the feed and posts while the search
        // pages: the search stops there and leaves the post running.
        [Fact]
        public void PostingWhileALinkedPostIsSoughtStopsTheSearch()
        {
            var anna = new PublicUserContractData { FirebaseUid = "fb-1", UserName = "anna" };
            var club = new ClubDetailContractData
            {
                Id = "club-1", Name = "Harbour Riders", Tag = "HBR", ApprovalStatus = GroupApprovalStatus.Approved,
                ClubUserData = new GroupUserContractData { User = anna, UserRole = GroupUserRole.Member },
            };
            // The Next cursor "c2" tells the feed there is more. The post p9 that the address
            // names is not on this page, so the search keeps paging.
            var firstPage = new GroupFeedContractData
            {
                Data = new List<GroupFeedItemContractData>
                {
                    new GroupFeedItemContractData { Id = "p1", GroupId = "club-1", Author = anna, Content = "Sunday ride at nine", CreatedAt = DateTime.UtcNow },
                },
                Cursors = new GroupFeedCursorsContractData { Next = "c2" },
            };
            // Requests for later pages are kept here unanswered, so the search can be held
            // mid-way.
            var laterPages = new List<TaskCompletionSource<GroupFeedContractData>>();
            var postToken = default(CancellationToken?);
            var socialClient = Fake.Of<IBffSocialClient>(
                ("GetClubDetailAsync", _ => Task.FromResult(club)),
                ("GetGroupMembersAsync", _ => Task.FromResult(new List<GroupUserContractData>())),
                ("GetGroupFeedAsync", a =>
                {
                    // A request without a cursor (argument 1) is the first page, answered at once.
                    // Every request with a cursor is held.
                    if (a[1] == null)
                        return Task.FromResult(firstPage);
                    var page = new TaskCompletionSource<GroupFeedContractData>(TaskCreationOptions.RunContinuationsAsynchronously);
                    // Locked because requests may come from a thread other than the test's, and
                    // the waits read the list under the same lock.
                    lock (laterPages)
                        laterPages.Add(page);
                    return page.Task;
                }),
                ("PostGroupFeedPostAsync", a =>
                {
                    // Keeps the post's token. The returned task never completes, so the post stays
                    // running for the rest of the test.
                    postToken = (CancellationToken)a[2];
                    return new TaskCompletionSource<GroupFeedItemContractData>().Task;
                }));
            rig.User.Age = 30;
            // An empty status list here, because this test checks no member state.
            var userProfiles = Fake.Of<IUserProfileManager>(("GetUser", _ => rig.User),
                ("GetUserAsync", _ => Task.FromResult<IUserProfile>(rig.User)),
                ("GetUsersStatusAsync", _ => Task.FromResult(new List<UserStatusData>())));
            var career = new CareerManager("fb-1", null, null);
            rig.Services[typeof(IUserProfileManager)] = userProfiles;
            rig.Services[typeof(CareerManager)] = career;
            rig.Services[typeof(SocialManager)] = new SocialManager(socialClient, userProfiles, career, rig.Messenger, null);
            rig.Services[typeof(ClubLeaderboardManager)] = new ClubLeaderboardManager(Fake.Of<IBffUserClient>(), userProfiles, Fake.Of<IFriendManager>());
            typeof(UIController).GetProperty(nameof(UIController.StatusBarDataContext)).SetValue(rig.Controller, new StatusBarContext());

            // "p9" is the linked post that the screen searches the feed for.
            var screen = (ClubDetailScreen)Screens.Push(new ClubDetailScreenAddress("club-1", "p9"));
            // Waits until the search has asked for exactly one later page, which is then held
            // open.
            Server.StandInServer.RunUntil(() => { lock (laterPages) return laterPages.Count == 1; });
            var writePost = screen.RootVisualElement.Q("WritePostContainer");
            // The text is typed first, then a pooled NavigationSubmitEvent is sent to
            // CreatePostButton. The using block returns the event to the pool.
            writePost.Q<TextField>().value = "Who is in?";
            using (var submit = NavigationSubmitEvent.GetPooled())
                writePost.Q<Button>("CreatePostButton").SendEvent(submit);
            // The post has reached the client once its token is captured.
            Server.StandInServer.RunUntil(() => postToken != null);

            // The page the search asked for comes after the post has replaced it.
            laterPages[0].SetResult(firstPage);
            // The held page is answered with firstPage, which still has cursor c2 and no p9, so a
            // search still running would ask again. Ten frames give it the chance.
            UIRig.Frames(10);

            // The late page must not cancel the running post.
            Assert.False(postToken.Value.IsCancellationRequested);
            // The list still holds one request, so the search stopped after the post and asked for
            // no more pages.
            lock (laterPages)
                Assert.Single(laterPages);
        }
    }
}
