/*
 * Opens a group member's profile overlay for "fb-2" and checks that after a reload the owner shows
 * exactly one OWNER tag. The profile comes from a faked search that returns the same mutable
 * object each time, so a renamed username marks when the second load has been applied.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Sydenor.Backend.Career;
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.Friend;
using Sydenor.Backend.Friend.Model;
using Sydenor.Backend.User;
using Sydenor.Backend.User.Model;
using Sydenor.UI.Common.Content.Screens;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.UIToolkit.Social;
using UnityEngine.UIElements;
using Xunit;

namespace Sydenor.Tests.SydenorUI.Social
{
    /// <summary>
    /// A group member's profile overlay from its shipped view, opened by its address as the member
    /// tiles do.
    /// </summary>
    [Collection("EngineLoop")]
    public class GroupMemberDetailTests : IDisposable
    {
        private readonly UIRig rig = new UIRig((typeof(GroupMemberDetailScreen),
            File.ReadAllText(Path.Combine(VisualTreeAsset.ViewsFolder, "Screens", nameof(GroupMemberDetailScreen) + ".uxml"))));

        public void Dispose() => rig.Dispose();

        [Fact]
        public void AnOwnersProfileShowsOneOwnerTagAfterReloads()
        {
            // The same object is returned by every search, so changing its Username later changes
            // what the reload reads.
            var ben = new BffPublicUserProfile { FirebaseUid = "fb-2", Username = "ben" };
            var userProfiles = Fake.Of<IUserProfileManager>(("GetUser", _ => rig.User),
                ("SearchUser", _ => Task.FromResult(new List<IPublicUserProfile> { ben })));
            rig.Services[typeof(IUserProfileManager)] = userProfiles;
            rig.Services[typeof(IFriendManager)] = Fake.Of<IFriendManager>(("GetAllFriendsAsync", _ => Task.FromResult(new List<FriendData>())));
            rig.Services[typeof(CareerManager)] = new CareerManager("fb-1", null, null);

            // The address's two flags are passed as the member tiles pass them; the test expects
            // this member to carry the owner tag.
            var screen = (GroupMemberDetailScreen)Screens.Push(new GroupMemberDetailScreenAddress("fb-2", false, true));
            var root = screen.RootVisualElement;
            // The username label shows the name in upper case, so "ben" appears as "BEN".
            Server.StandInServer.RunUntil(() => root.Q<Label>("Username").text == "BEN");

            // The reload shows the owner's new name; the tags are set in the same pass.
            ben.Username = "benny";
            ((IAddressableScreen)screen).RequestContainerUpdate();
            // Waiting for "BENNY" shows the second pass has run, and the tags are set in that same
            // pass.
            Server.StandInServer.RunUntil(() => root.Q<Label>("Username").text == "BENNY");

            // Exactly one OWNER label is expected, so a tag added again on each reload would make
            // this fail.
            Assert.Equal(new[] { "OWNER" }, root.Q("TagList").Query<Label>("Label").ToList().Select(l => l.text));
        }
    }
}
