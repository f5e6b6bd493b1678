/*
 * Checks BasicUserProfileManager against a local HTTP handler. The handler answers a GET to /users
 * with a fixed profile and a POST to /users with the same profile at weight 72, and records the
 * method and body of each /users request. Any other path gets "{}". The constructor installs the
 * handler and then builds the manager over a BFF user client and a cache factory that share the
 * backend's clock. Each test loads the profile first, then saves through Save or SaveIf, and
 * judges the outcome by which requests reached the handler.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Threading.Tasks;
using SoldeTia.Bff.Client;
using Sydenor.Backend.Cache.Common;
using Sydenor.Backend.Common.Cancellation;
using Sydenor.Backend.Logging.Metrics.Common;
using Sydenor.Backend.User.Basic;
using Sydenor.Backend.User.Model;
using Sydenor.Tests.Http;
using Xunit;

namespace Sydenor.Tests.Backend.User
{
    /// <summary>
    /// BasicUserProfileManager loading the user's profile from the BFF on 127.0.0.1 and saving changed settings.
    /// </summary>
    [Collection("EngineLoop")]
    public class UserProfileTests : IDisposable
    {
        private readonly Backend backend = new Backend();
        /// <summary>
        /// Only /users requests land here, in arrival order: index 0 is the initial load and index
        /// 1 the save. Handler threads add entries under the lock.
        /// </summary>
        private readonly List<(string method, string body)> requests = new List<(string, string)>();
        /// <summary>
        /// Completed by the first POST. RunContinuationsAsynchronously stops the awaiting test from
        /// resuming inline on the handler's thread inside TrySetResult.
        /// </summary>
        private readonly TaskCompletionSource<bool> updated = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
        private readonly BasicUserProfileManager profiles;

        private const string Anna =
            "{\"firebaseUid\":\"fb-5\",\"userName\":\"anna\",\"firstName\":\"Anna\",\"weight\":70,\"height\":172,\"ftp\":230,\"languageCode\":\"en\"}";

        public UserProfileTests()
        {
            backend.SignIn("fb-5");
            backend.Server.Handler = async context =>
            {
                // A changed profile also refreshes the user's zones.
                if (context.Request.Url.AbsolutePath != "/users")
                {
                    await TestServer.Answer(context, 200, "{}");
                    return;
                }
                using var reader = new StreamReader(context.Request.InputStream);
                var body = await reader.ReadToEndAsync();
                lock (requests) requests.Add((context.Request.HttpMethod, body));
                if (context.Request.HttpMethod == "POST")
                {
                    // The POST answer differs from Anna only in weight, so the 72 checked later
                    // agrees with both the local change and the server's answer.
                    await TestServer.Answer(context, 200, Anna.Replace("\"weight\":70", "\"weight\":72"));
                    // TrySetResult rather than SetResult, so any further POST does not throw on
                    // the completed source.
                    updated.TrySetResult(true);
                }
                else
                {
                    await TestServer.Answer(context, 200, Anna);
                }
            };
            var caches = new BasicSydenorCacheBuilderFactory(new CancellationManager(new CancellationSourceProvider()), backend.Clock, new DummyMetricManager());
            profiles = new BasicUserProfileManager(BffClientFactory.CreateUserClient(backend.Executor, backend.Options), backend.Clock, caches);
        }

        public void Dispose() => backend.Dispose();

        [Fact]
        public async Task TheProfileIsLoadedAndAChangedWeightIsSavedAndKept()
        {
            var user = await profiles.GetUserAsync();
            Assert.Equal(("anna", 70.0, 230.0), (user.Username, user.Weight, user.Ftp));

            // Weight changes from 70 to 72, while ftp is set to the 230 it already has.
            profiles.Save(update => update.WithWeight(72).WithFtp(230));
            // Throws a TimeoutException and fails the test if no POST arrives within 5 seconds.
            await updated.Task.WaitAsync(TimeSpan.FromSeconds(5));
            // Polled, because the manager's cached user may update after the POST has been
            // answered.
            await WaitUntil(() => profiles.GetUser()?.Weight == 72);

            var (method, body) = requests[1];
            Assert.Equal("POST", method);
            var detail = JsonDocument.Parse(body).RootElement.GetProperty("UserDetail");
            Assert.Equal(72, detail.GetProperty("Weight").GetDouble());
            // The unchanged ftp goes out as null, so only fields that differ from the loaded
            // profile carry values.
            Assert.Equal(JsonValueKind.Null, detail.GetProperty("Ftp").ValueKind);
            Assert.Equal(72, (await profiles.GetUserAsync()).Weight);
            // The GetUserAsync above made no further request, so the count is still the load plus
            // the save.
            Assert.Equal(2, requests.Count);
        }

        /// <summary>
        /// 230 equals the loaded ftp, so nothing changes; 250 is a change, but the callback returns
        /// false and declines it.
        /// </summary>
        [Theory]
        [InlineData(230.0, true)]
        [InlineData(250.0, false)]
        public async Task NothingIsSentWhenNothingChangedOrTheSaveIsDeclined(double ftp, bool accept)
        {
            await profiles.GetUserAsync();

            profiles.SaveIf(update =>
            {
                update.WithFtp(ftp);
                return accept;
            });
            // A fixed pause gives any stray request time to reach the handler before the count is
            // checked.
            await Task.Delay(100);

            Assert.Single(requests);
        }

        /// <summary>
        /// Polls up to 100 times at 20 ms intervals, about 2 seconds, then asserts once more, so a
        /// timeout fails on the condition's final value.
        /// </summary>
        private static async Task WaitUntil(Func<bool> condition)
        {
            for (int i = 0; i < 100 && !condition(); i++)
                await Task.Delay(20);
            Assert.True(condition());
        }
    }
}
