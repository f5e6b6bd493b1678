/*
 * Checks that re-uploading a stored ride returns the id the server gives and publishes each upload
 * state. The test server answers every GET with JSON that names an upload URL on the same server
 * and the activity id a-1, and answers any other method with a bare 200. The activity store is
 * faked so that Load hands back the ride. A listener records each published state, together with
 * whether it arrived on the engine loop's thread.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Caliburn.Micro;
using SoldeTia.Bff.Client;
using Sydenor.Backend.Activity;
using Sydenor.Backend.Activity.Model.Upload;
using Sydenor.Backend.Activity.Upload;
using Sydenor.Backend.Health;
using Sydenor.Backend.Snapshots;
using Sydenor.Tests.Http;
using Sydenor.Tests.Server;
using Sydenor.Tests.SydenorUI;
using UnityEngine;
using Xunit;

namespace Sydenor.Tests.Backend.Activity
{
    /// <summary>
    /// ActivityManager uploading a stored ride through the BFF's signed address on 127.0.0.1, as the
    /// activity summary screen asks for it on the engine loop's thread.
    /// </summary>
    [Collection("EngineLoop")]
    public class ActivityUploadTests : IDisposable
    {
        private readonly Backend backend = new Backend();

        /// <summary>
        /// Records the states in the order they arrive, each paired with whether its handler ran on
        /// the engine loop's thread. The list is only read after the run has finished.
        /// </summary>
        private sealed class StateListener : IHandle<ActivityUploadStatusMessage>
        {
            public readonly List<(ActivityUploadState state, bool onLoop)> States = new List<(ActivityUploadState, bool)>();

            public void Handle(ActivityUploadStatusMessage message) => States.Add((message.State, EngineLoop.IsMainThread));
        }

        public void Dispose() => backend.Dispose();

        [Fact]
        public void AStoredRideIsReuploadedAndEachStateIsPublishedOnTheLoopsThread()
        {
            backend.SignIn("fb-7");
            backend.Server.Handler = context => context.Request.HttpMethod == "GET"
                ? TestServer.Answer(context, 200, $"{{\"uploadUrl\":\"{backend.Server.BaseUri}upload/a-1\",\"activityId\":\"a-1\"}}")
                : TestServer.Answer(context, 200);
            var ride = new ActivityUploadData
            {
                LocalId = Guid.NewGuid(),
                Attributes = new ActivityAttributesUploadData { StartDateUtc = new DateTime(2026, 3, 1, 7, 0, 0, DateTimeKind.Utc), ElapsedTimeSeconds = 3600 },
                User = new ActivityUserUploadData()
            };
            // Only the activity store is given behaviour; the health, snapshot and server-id
            // collaborators are fakes with nothing configured.
            var manager = new ActivityManager(Fake.Of<IActivityDao>(("Load", _ => ride)), backend.Requests,
                BffClientFactory.CreateActivityClient(backend.Executor, backend.Options), Fake.Of<IHealthActivityManager>(),
                Fake.Of<ISnapshotManager>(), Fake.Of<IActivityServerIdRegistry>());
            var listener = new StateListener();
            backend.Messenger.Subscribe(listener);

            // The reupload is started through StandInServer.OnLoop and its result is taken there.
            // Both expected states are flagged true, so each one must be published on the loop's
            // thread.
            var serverId = StandInServer.OnLoop(() => manager.TryReuploadActivityAsync(ride.LocalId, default));

            Assert.Equal("a-1", serverId);
            Assert.Equal(new[] { (ActivityUploadState.Uploading, true), (ActivityUploadState.Uploaded, true) }, listener.States);
        }
    }
}
