/*
 * Runs the friend and social managers over real BFF clients against the local server. Each test
 * gets a new Backend signed in as fb-7. The server handler records every request's path and body,
 * answers from the answers map and returns 404 with an empty body for anything else. Tests fill
 * answers before calling. The club chat tests run engine frames until the controller's event
 * fires, because its events are delivered on the main thread.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using SoldeTia.Bff.Client;
using SoldeTia.Bff.Client.Model.Exceptions;
using Sydenor.Backend.Cache.Common;
using Sydenor.Backend.Career;
using Sydenor.Backend.Common.Cancellation;
using Sydenor.Backend.Friend;
using Sydenor.Backend.Friend.Model;
using Sydenor.Backend.Logging.Metrics.Common;
using Sydenor.Backend.Social;
using Sydenor.Backend.Social.Club;
using Sydenor.Backend.Social.Util;
using Sydenor.Backend.User.Basic;
using Sydenor.Tests.Http;
using UnityEngine;
using Xunit;

namespace Sydenor.Tests.Backend.Social
{
    /// <summary>
    /// A friend request, a club join and the club chat's unread count and members online from the BFF on 127.0.0.1.
    /// </summary>
    [Collection("EngineLoop")]
    public class SocialTests : IDisposable
    {
        private readonly Backend backend = new Backend();
        /// <summary>
        /// Keyed by absolute path; the query string is not part of the key.
        /// </summary>
        private readonly Dictionary<string, (int status, string body)> answers = new Dictionary<string, (int, string)>();
        /// <summary>
        /// Locked in the handler because requests may be served on several threads.
        /// </summary>
        private readonly List<(string path, string body)> requests = new List<(string, string)>();

        public SocialTests()
        {
            backend.SignIn("fb-7");
            backend.Server.Handler = async context =>
            {
                var path = context.Request.Url.AbsolutePath;
                using var reader = new StreamReader(context.Request.InputStream);
                var body = await reader.ReadToEndAsync();
                lock (requests) requests.Add((path, body));
                // Any path the test did not answer gets 404 with an empty body.
                var (status, reply) = answers.TryGetValue(path, out var answer) ? answer : (404, "");
                await TestServer.Answer(context, status, reply);
            };
        }

        public void Dispose() => backend.Dispose();

        private BffFriendManager Friends() =>
            new BffFriendManager(BffClientFactory.CreateFriendsClient(backend.Executor, backend.Options), new CancellationSourceProvider(), backend.Messenger);

        private SocialManager Social()
        {
            // The caches age entries by backend.Clock.
            var caches = new BasicSydenorCacheBuilderFactory(new CancellationManager(new CancellationSourceProvider()), backend.Clock, new DummyMetricManager());
            var profiles = new BasicUserProfileManager(BffClientFactory.CreateUserClient(backend.Executor, backend.Options), backend.Clock, caches);
            // Joining a club does not use the career manager; one that was never started passes the check.
            var career = (CareerManager)RuntimeHelpers.GetUninitializedObject(typeof(CareerManager));
            return new SocialManager(BffClientFactory.CreateSocialClient(backend.Executor, backend.Options), profiles, career, backend.Messenger, null);
        }

        [Fact]
        public async Task AFriendRequestIsSentForTheOtherUserAndComesBackPending()
        {
            answers["/friends/request"] = (200, "{\"id\":\"req-1\",\"state\":\"Pending\",\"fromFirebaseUid\":\"fb-7\",\"toFirebaseUid\":\"fb-9\"}");

            var request = await Friends().SendFriendRequestAsync("fb-9");

            // The id and state come from the reply; the target user is checked as the reply gives
            // it.
            Assert.Equal(("req-1", "fb-9", FriendRequestState.Pending), (request.Id, request.ToFirebaseUid, request.GetFriendRequestState()));
            var (path, body) = Assert.Single(requests);
            // Options serializes with default options, so the property name keeps its C# casing,
            // and GetProperty matches case-sensitively.
            Assert.Equal("fb-9", JsonDocument.Parse(body).RootElement.GetProperty("FirebaseUid").GetString());
        }

        [Fact]
        public async Task ARefusedFriendRequestReachesTheCaller()
        {
            answers["/friends/request"] = (422, "{\"code\":\"ALREADY_FRIENDS\",\"message\":\"already friends\"}");

            var error = await Assert.ThrowsAsync<BffApiErrorException>(() => Friends().SendFriendRequestAsync("fb-9"));

            // The 422 body's code is carried on the exception's Error.
            Assert.Equal("ALREADY_FRIENDS", error.Error.Code);
        }

        [Fact]
        public async Task JoiningAClubGivesTheClub()
        {
            answers["/social/clubs/club-1/join"] = (200, "{\"id\":\"club-1\",\"name\":\"Hill Climbers\",\"membersCount\":12}");
            // The profile is answered as well, already showing club-1 as the user's club.
            answers["/users"] = (200, "{\"firebaseUid\":\"fb-7\",\"userName\":\"anna\",\"club\":{\"id\":\"club-1\",\"name\":\"Hill Climbers\"}}");

            var club = await Social().JoinClubAsync("club-1");

            Assert.Equal(("club-1", "Hill Climbers", 12), (club.Id, club.Name, club.MembersCount));
            // The join is the first request the server sees.
            Assert.Equal("/social/clubs/club-1/join", requests[0].path);
        }

        [Theory]
        [InlineData("PENDING_REQUEST_EXISTS", GroupPermissionDenialReason.PendingRequestExists)]
        [InlineData("CLUB_FULL", GroupPermissionDenialReason.ClubFull)]
        [InlineData("SOMETHING_NEW", GroupPermissionDenialReason.Unknown)]
        public async Task ARefusedClubJoinTellsWhy(string code, GroupPermissionDenialReason reason)
        {
            answers["/social/clubs/club-2/join"] = (422, "{\"code\":\"" + code + "\",\"message\":\"refused\"}");

            var error = await Assert.ThrowsAsync<SocialException>(() => Social().JoinClubAsync("club-2"));

            // An unrecognized code maps to Unknown; the message comes from the body and the
            // operation is named joinGroup.
            Assert.Equal((reason, "joinGroup", "refused"), (error.ErrorType, error.Operation, error.Message));
        }

        [Fact]
        public void TheClubChatsUnreadCountComesOnTheMainThreadWhenTheClubLoadsOnAPoolThread()
        {
            answers["/social/user/club"] = (200, "{\"id\":\"club-1\",\"name\":\"Hill Climbers\"}");
            answers["/social/groups/club-1/messageboard/last-read"] = (200, "{\"cursor\":\"m-1\",\"unreadCount\":2}");
            var social = Social();
            // A frame runs before the load starts.
            EngineLoop.RunFrame();
            bool? onMainThread = null;
            social.ClubChatController.OnUnreadMessagesCountChanged += _ => onMainThread = EngineLoop.IsMainThread;

            // The status bar loads the user's club on a pool thread (StatusBarContext.LoadData).
            Task.Run(() => social.GetUserClubAsync()).Wait();
            // At most 500 frames with 10 ms pauses, then the assert reports whatever arrived.
            for (var i = 0; i < 500 && onMainThread == null; i++)
            {
                EngineLoop.RunFrame();
                Thread.Sleep(10);
            }

            Assert.Equal((true, 2), (onMainThread == true, social.ClubChatController.UnreadMessagesCount));
        }

        [Fact]
        public void TheClubChatCountsTheClubsMembersWhoAreOnline()
        {
            answers["/social/user/club"] = (200, "{\"id\":\"club-1\",\"name\":\"Hill Climbers\"}");
            answers["/social/groups/club-1/members"] = (200, "[{\"user\":{\"firebaseUid\":\"fb-7\"}},{\"user\":{\"firebaseUid\":\"fb-8\"}},{\"user\":{\"firebaseUid\":\"fb-9\"}}]");
            // The expected count of 2 comes from these three states.
            answers["/users/status"] = (200, "[{\"firebaseUid\":\"fb-7\",\"onlineState\":2},{\"firebaseUid\":\"fb-8\",\"onlineState\":1},{\"firebaseUid\":\"fb-9\",\"onlineState\":3}]");
            var social = Social();
            int? online = null;
            social.ClubChatController.OnMembersOnlineCountChanged += count => online = count;

            // Not awaited; the result arrives through the event while frames run.
            _ = social.GetUserClubAsync();
            for (var i = 0; i < 500 && online == null; i++)
            {
                EngineLoop.RunFrame();
                Thread.Sleep(10);
            }

            Assert.Equal(2, online);
        }
    }
}
