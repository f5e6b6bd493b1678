/*
 * Tests the analytics pipeline: events built through AnalyticEventManager, their Snowplow payloads
 * and contexts, de-duplication by unique id, and the platform, GPU and memory helpers in
 * AnalyticsUtils. The end-to-end test wires the pools, session manager, subject and context
 * factories, registration and a publisher aimed at Collector, a local HttpListener that stores the
 * events of each POST to the tp2 path. It then decodes the base64url ue_px and cx fields to
 * inspect event data and contexts. Other tests drive SnowplowEventProcessor or the context factory
 * directly, or count published names through RecordingPublisher.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using PeldaRia.Analytics;
using PeldaRia.Analytics.Common;
using PeldaRia.Analytics.Common.Event;
using PeldaRia.Analytics.Context.Analytics;
using PeldaRia.Analytics.Model;
using PeldaRia.Analytics.Snowplow;
using PeldaRia.Configurations;
using UnityEngine;
using Xunit;

namespace Sydenor.Tests.Analytics
{
    /// <summary>
    /// Tests in one xUnit collection never run in parallel with each other.
    /// </summary>
    [Collection("EngineLoop")]
    public class AnalyticsTests
    {
        [Fact]
        public async Task EventsReachTheCollectorWithTheirDataSubjectAndTheContextsThatApply()
        {
            using var collector = new Collector();
            // A Guid in "N" format gives 32 hex digits with no hyphens, so every run writes to its
            // own folder, which is deleted at the end.
            var dataFolder = Path.Combine(Path.GetTempPath(), "sydenor-tests-" + Guid.NewGuid().ToString("N"));
            // The data folder is set before any analytics object is built.
            EngineLoop.SetDataFolder(dataFolder);
            var eventPool = new AnalyticEventPool();
            var contextPool = new AnalyticContextPool();
            var sessions = new SnowplowUserSessionManager();
            var subjects = new BasicSnowplowUserSubjectFactory(sessions);
            // The endpoint carries the collector's port, so the publisher posts to the local
            // collector.
            var contexts = new BasicSnowplowContextFactory(contextPool, new TestAnalyticConfig("http://127.0.0.1:" + collector.Port));
            var registration = new BasicAnalyticDataRegistration(contexts, subjects, sessions, contextPool);
            using var publisher = new SnowplowAnalyticEventPublisher(new TestAnalyticConfig("http://127.0.0.1:" + collector.Port),
                new TestBuildConfig(), new SnowplowEventProcessor(contexts), subjects, sessions, eventPool);
            var manager = new AnalyticEventManager(eventPool, contextPool, registration, publisher);

            // The user is registered before any event is sent; the login payload is then checked
            // for this uid and language.
            registration.RegisterUser(new SubjectSetupData { FirebaseUid = "uid-1", LanguageCode = "cs" });
            // The authentication context is expected on login but absent from buy_now_clicked,
            // while device_context appears on both.
            manager.CreateContextDataCollector<AuthenticationAnalyticsContextCollector>().WithProvider("email").Register();
            // The version given here appears in the schema; buy_now_clicked, sent without
            // WithVersion, is expected at 1-0-0.
            await manager.CreateEventDataCollector("login").WithVersion("1-0-2").WithParameterValue("attempt", 2).SendAsync();
            await manager.CreateEventDataCollector("buy_now_clicked").SendAsync();

            // Waits for two events, polling for up to about 15 seconds.
            var events = await collector.EventsAsync(2);
            // Single throws if no event or more than one event matches the schema.
            var login = events.Single(e => EventData(e).GetProperty("schema").GetString() == "iglu:com.sydenor/login/jsonschema/1-0-2");
            var buyNow = events.Single(e => EventData(e).GetProperty("schema").GetString() == "iglu:com.sydenor/buy_now_clicked/jsonschema/1-0-0");

            Assert.Equal(2, EventData(login).GetProperty("data").GetProperty("attempt").GetInt32());
            Assert.Equal("uid-1", login.GetProperty("uid").GetString());
            Assert.Equal("cs", login.GetProperty("lang").GetString());
            Assert.Equal("dev-app-win", login.GetProperty("aid").GetString());
            Assert.Equal("sydenor-app-ar-main", login.GetProperty("tna").GetString());
            Assert.Equal("email", Context(login, "authentication_context").Value.GetProperty("provider").GetString());
            Assert.Equal("APPCODE", Context(login, "application-context").Value.GetProperty("app_name").GetString());
            Assert.Null(Context(buyNow, "authentication_context"));
            Assert.NotNull(Context(buyNow, "device_context"));
            publisher.Dispose();
            // The recursive delete removes the folder together with anything written into it.
            Directory.Delete(dataFolder, true);
        }

        [Fact]
        public void ScreenViewsNameThePreviousScreenAndCarryOnlyTheElementKeysGiven()
        {
            // Nothing is sent in this test; the endpoint only satisfies the factory's constructor.
            var processor = new SnowplowEventProcessor(new BasicSnowplowContextFactory(new AnalyticContextPool(), new TestAnalyticConfig("http://127.0.0.1:1")));
            var firstId = Guid.NewGuid();

            // The first screen view's result is discarded; the processor keeps its name and id for
            // the next one.
            processor.Process(ScreenView("home", "screen", firstId));
            // Of the two extra keys, only row_index is expected to reach the element context
            // alongside element_type.
            var second = processor.Process(ScreenView("home/banner", "rect", Guid.NewGuid(), ("row_index", 3), ("ignored", 1)));

            // Here ue_pr is parsed as plain JSON, unlike the base64url ue_px that the collector
            // test decodes.
            var payload = second.GetPayload(false);
            var data = JsonDocument.Parse(payload["ue_pr"]).RootElement.GetProperty("data").GetProperty("data");
            Assert.Equal("home/banner", data.GetProperty("name").GetString());
            Assert.Equal("home", data.GetProperty("previousName").GetString());
            Assert.Equal(firstId.ToString(), data.GetProperty("previousId").GetString());
            var element = second.GetContexts().Select(c => c.GetJson()).Single(j => j.Schema.Contains("/app_element_context/"));
            // Keys are sorted, so the dictionary's own order does not matter.
            Assert.Equal(new[] { "element_type", "row_index" }, ((Dictionary<string, object>)element.Data).Keys.OrderBy(k => k));
        }

        [Fact]
        public void AContextRegisteredAgainReplacesTheOldOneUntilUnregistered()
        {
            var contextPool = new AnalyticContextPool();
            var contexts = new BasicSnowplowContextFactory(contextPool, new TestAnalyticConfig("http://127.0.0.1:1"));
            var sessions = new SnowplowUserSessionManager();
            var registration = new BasicAnalyticDataRegistration(contexts, new BasicSnowplowUserSubjectFactory(sessions), sessions, contextPool);
            // The publisher is null because this test registers contexts and never sends.
            var manager = new AnalyticEventManager(new AnalyticEventPool(), contextPool, registration, null);
            // The login event already has some contexts, so every count is checked relative to
            // this base.
            var baseCount = contexts.GetCustomContext("login").Count;

            manager.CreateContextDataCollector<AuthenticationAnalyticsContextCollector>().WithProvider("email").Register();
            manager.CreateContextDataCollector<AuthenticationAnalyticsContextCollector>().WithProvider("google").Register();
            // The list is captured before unregistering; its count shows that the second
            // registration replaced the first instead of adding another.
            var registered = contexts.GetCustomContext("login");
            registration.UnregisterContext("authentication_context");

            Assert.Equal(baseCount + 1, registered.Count);
            Assert.Equal("google", ((Dictionary<string, object>)registered[0].GetJson().Data)["provider"]);
            // Nothing beyond the base count is attached to an event other than login.
            Assert.Empty(contexts.GetCustomContext("other_event").Skip(baseCount));
            // After unregistering, login is back to its base contexts.
            Assert.Equal(baseCount, contexts.GetCustomContext("login").Count);
        }

        [Theory]
        [InlineData(new[] { "s1", "warmup" }, new[] { "s1", "warmup" }, 1)]
        [InlineData(new[] { "s1", "warmup" }, new[] { "s1", "cooldown" }, 2)]
        [InlineData(new string[0], new string[0], 2)]
        public async Task AnEventWithAUniqueIdIsSentOnce(string[] firstParts, string[] secondParts, int expectedSent)
        {
            var publisher = new RecordingPublisher();
            var manager = new AnalyticEventManager(new AnalyticEventPool(), new AnalyticContextPool(), null, publisher);

            await Send(manager, firstParts);
            await Send(manager, secondParts);

            Assert.Equal(expectedSent, publisher.Names.Count(n => n == "activity_completed"));
        }

        [Theory]
        [InlineData(RuntimePlatform.WindowsPlayer, "app_Desktop")]
        [InlineData(RuntimePlatform.OSXEditor, "app_OSX")]
        [InlineData(RuntimePlatform.IPhonePlayer, "app_iOS")]
        [InlineData(RuntimePlatform.tvOS, "app_tvOS")]
        [InlineData(RuntimePlatform.Android, "app_Android")]
        [InlineData((RuntimePlatform)13, "app_Unknown")]
        public void PlatformsMapToTheirAppValue(RuntimePlatform platform, string expected)
        {
            Assert.Equal(expected, platform.ToAppAnalyticValue("app"));
        }

        [Theory]
        [InlineData(false, "NVIDIA GeForce RTX 3060", "NVIDIA", true)]
        [InlineData(true, "NVIDIA GeForce RTX 3060", "NVIDIA", false)]
        [InlineData(false, "Intel(R) UHD Graphics 620", "Intel", false)]
        [InlineData(false, "Intel(R) Arc(TM) A770", "Intel", true)]
        [InlineData(false, "AMD Radeon(TM) Graphics", "ATI Technologies Inc.", false)]
        [InlineData(false, "AMD Radeon RX 6800", "ATI Technologies Inc.", true)]
        [InlineData(false, "Null Device", "", true)]
        public void GpuCountsAsDedicatedByNameAndVendor(bool mobile, string name, string vendor, bool expected)
        {
            Assert.Equal(expected, AnalyticsUtils.IsGpuDedicated(mobile, name, vendor));
        }

        [Theory]
        [InlineData(6144, 6)]
        [InlineData(2560, 2)]
        [InlineData(65536, 32)]
        public void VideoMemoryIsReportedInWholeGigabytesUpTo32(int megabytes, int expected)
        {
            Assert.Equal(expected, AnalyticsUtils.GetVideoMemoryGb(megabytes));
        }

        private static Task Send(IAnalyticEventManager manager, string[] uniqueParts)
        {
            // Each part goes to WithUniqueId in order; with none, no unique id is set.
            var collector = manager.CreateEventDataCollector("activity_completed");
            foreach (var part in uniqueParts)
                collector.WithUniqueId(part);
            return collector.SendAsync();
        }

        private static AnalyticEvent ScreenView(string name, string type, Guid id, params (string Key, object Value)[] extra)
        {
            // Builds the event directly, bypassing the manager, so the processor sees exactly
            // these parameters.
            var ae = new AnalyticEvent { Name = "screen_view", Version = "1-0-0" };
            ae.Parameters["element_name"] = name;
            ae.Parameters["element_type"] = type;
            ae.Parameters["id"] = id;
            foreach (var (key, value) in extra)
                ae.Parameters[key] = value;
            return ae;
        }

        /// <summary>
        /// ue_px is base64url-encoded JSON whose data field holds the event's schema and data.
        /// </summary>
        private static JsonElement EventData(JsonElement payload) =>
            JsonDocument.Parse(Base64Url(payload.GetProperty("ue_px").GetString())).RootElement.GetProperty("data");

        /// <summary>
        /// Returns null when no context schema contains "/name/"; the slashes stop a name that is
        /// only part of another schema name from matching.
        /// </summary>
        private static JsonElement? Context(JsonElement payload, string name)
        {
            foreach (var context in JsonDocument.Parse(Base64Url(payload.GetProperty("cx").GetString())).RootElement.GetProperty("data").EnumerateArray())
            {
                if (context.GetProperty("schema").GetString().Contains("/" + name + "/"))
                    return context.GetProperty("data");
            }

            return null;
        }

        private static string Base64Url(string value)
        {
            // Base64url uses '-' and '_' in place of '+' and '/'.
            var base64 = value.Replace('-', '+').Replace('_', '/');
            // Pads to a multiple of four: a length of 6 gets (4 - 2) % 4 = 2 '=' characters, while
            // a length of 8 gets (4 - 0) % 4 = 0.
            return Encoding.UTF8.GetString(Convert.FromBase64String(base64.PadRight(base64.Length + (4 - base64.Length % 4) % 4, '=')));
        }

        private class TestAnalyticConfig : IAnalyticConfig
        {
            public TestAnalyticConfig(string endpoint) => SnowplowEndpoint = endpoint;
            public string SnowplowEndpoint { get; }
            public string EventNamespace => "sydenor-app-ar-main";
            public string AppId => "app";
            public string AppCode => "APPCODE";
            public string AppVersion => "1.2.3";
            public string ClientId => "client-1";
        }

        private class TestBuildConfig : IBuildConfig
        {
            public bool IsDebug => true;
            public bool IsEditor => false;
            public string BuildNumber => "1";
        }

        private class RecordingPublisher : IAnalyticEventPublisher
        {
            /// <summary>
            /// Keeps every name in publish order, duplicates included, so the theory can count
            /// them.
            /// </summary>
            public List<string> Names { get; } = new List<string>();
            public Task<bool> PublishAsync(AnalyticEvent ae)
            {
                Names.Add(ae.Name);
                return Task.FromResult(true);
            }
            public Task<bool> PublishAllAsync(IEnumerable<AnalyticEvent> events) => throw new NotSupportedException();
            public void Dispose() { }
        }

        /// <summary>
        /// A Snowplow collector on 127.0.0.1 that keeps the events of every POST it answers.
        /// </summary>
        private sealed class Collector : IDisposable
        {
            private readonly HttpListener listener = new HttpListener();
            /// <summary>
            /// Guarded by a lock, because Serve adds events on its own task while EventsAsync reads
            /// them on the test's.
            /// </summary>
            private readonly List<JsonElement> events = new List<JsonElement>();

            public Collector()
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                Port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
                listener.Prefixes.Add($"http://127.0.0.1:{Port}/");
                listener.Start();
                _ = Task.Run(Serve);
            }

            public int Port { get; }

            public async Task<List<JsonElement>> EventsAsync(int count)
            {
                // 150 polls of 100 ms, about 15 seconds before the timeout.
                for (var waited = 0; waited < 150; waited++)
                {
                    lock (events)
                    {
                        if (events.Count >= count)
                            return events.ToList();
                    }
                    await Task.Delay(100);
                }
                throw new TimeoutException("The collector got too few events");
            }

            /// <summary>
            /// Closing makes the pending GetContextAsync throw, which ends Serve.
            /// </summary>
            public void Dispose() => listener.Close();

            private async Task Serve()
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    try
                    {
                        context = await listener.GetContextAsync();
                    }
                    catch (Exception)
                    {
                        return;
                    }

                    using (var reader = new StreamReader(context.Request.InputStream))
                    {
                        var body = JsonDocument.Parse(await reader.ReadToEndAsync()).RootElement;
                        // Only POSTs to the tp2 path keep their events; other requests are still
                        // answered with 200.
                        if (context.Request.Url.AbsolutePath == "/com.snowplowanalytics.snowplow/tp2")
                        {
                            lock (events)
                                events.AddRange(body.GetProperty("data").EnumerateArray().Select(e => e.Clone()));
                        }
                    }
                    context.Response.StatusCode = 200;
                    context.Response.Close();
                }
            }
        }
    }
}
