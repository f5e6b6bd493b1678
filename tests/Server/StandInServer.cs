using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using BackendStandIn;
using Caliburn.Micro;
using SoldeTia.Bff.Client;
using Sydenor.Backend;
using Sydenor.Backend.Auth;
using Sydenor.Backend.Auth.AuthService;
using Sydenor.Backend.Cache.Common;
using Sydenor.Backend.Common.Cancellation;
using Sydenor.Backend.Http;
using Sydenor.Backend.Http.Bff;
using Sydenor.Backend.Jwt;
using Sydenor.Backend.Logging;
using Sydenor.Backend.Logging.Metrics.Common;
using Sydenor.Backend.PlatformSpecific.Windows;
using Sydenor.Backend.Storage;
using Sydenor.Backend.Settings;
using Sydenor.Backend.Translation;
using Sydenor.Backend.User;
using Sydenor.Backend.User.Basic;
using Sydenor.Backend.User.Model;
using Sydenor.Backend.Utils.DateTimeHelper;
using Sydenor.Http.Core;
using Sydenor.Tests.SydenorUI;
using UnityEngine;

namespace Sydenor.Tests.Server
{
    /// <summary>
    /// The backend stand-in started in-process on free ports with its seed data, the app's settings
    /// pointed at it, and the app's sign-in wired as its container wires it, on a fresh data folder.
    /// </summary>
    public sealed class StandInServer : IDisposable
    {
        public StandInServer()
        {
            EngineLoop.SetDataFolder(Path.Combine(Path.GetTempPath(), "sydenor-tests-" + Guid.NewGuid().ToString("N")));
            var urls = ServerHost.ReadIni(Path.Combine(AppContext.BaseDirectory, "StreamingAssets", "sydenor.ini"))
                .ToDictionary(s => s.Key, s => new UriBuilder(s.Value) { Port = 0 }.Uri);
            Host = ServerHost.StartAsync(urls, Path.Combine(AppContext.BaseDirectory, "Data"), 0, 0, line => { lock (Log) Log.Add(line); })
                .GetAwaiter().GetResult();
            AppConfig.LoadForTests(string.Join("\n", Host.Urls.Select(s => $"{s.Key} = {s.Value}")));

            var config = new SydenorHttpConfig();
            Clients = new HttpClientFactory(new UserAgentProvider(config));
            TokenData = new OauthTokenOperationDataFactory(new ClientSecretContainer());
            Tokens = new SydenorOAuthTokenService(Messenger, new RealDateTimeProvider(), new JwtTokenDataProvider(), Clients, TokenData);
            Cancellation = new CancellationManager(new CancellationSourceProvider());
            Requests = new HttpRequestManager(Clients, Tokens, Cancellation, config);
            // The BFF clients' options as the app's container makes them (ContainerConfigurer's).
            BffOptions = (BffClientOptions)typeof(UserContainer).Assembly.GetType("Sydenor.ContainerConfigurer")
                .GetMethod("CreateBffOptions", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null);
            Bff = new BffHttpExecutor(Requests, Tokens);
            var services = new Dictionary<Type, object>
            {
                [typeof(IEventAggregator)] = Messenger,
                [typeof(IHttpClientFactory)] = Clients,
                [typeof(IStorageManager)] = new StorageManager(new DummyMetricManager())
            };
            IoC.GetInstance = (type, key) => services.TryGetValue(type, out var service) ? service : null;
            services[typeof(UserDao)] = new UserDao("1.0.0");
        }

        public ServerHost Host { get; }
        /// <summary>
        /// The server's request log, a line per request.
        /// </summary>
        public List<string> Log { get; } = new List<string>();
        public EventAggregator Messenger { get; } = new EventAggregator();
        public HttpClientFactory Clients { get; }
        public OauthTokenOperationDataFactory TokenData { get; }
        public SydenorOAuthTokenService Tokens { get; }
        public CancellationManager Cancellation { get; }
        public HttpRequestManager Requests { get; }
        public BffClientOptions BffOptions { get; }
        public BffHttpExecutor Bff { get; }

        /// <summary>
        /// The app's profile manager over the server's /users, with caches of its own; through the
        /// given BFF executor (another signed-in start's) or this start's.
        /// </summary>
        public BasicUserProfileManager NewProfileManager(BffHttpExecutor bff = null) =>
            new BasicUserProfileManager(BffClientFactory.CreateUserClient(bff ?? Bff, BffOptions), new RealDateTimeProvider(), NewCaches());

        public BasicSydenorCacheBuilderFactory NewCaches() => new BasicSydenorCacheBuilderFactory(Cancellation, new RealDateTimeProvider(), new DummyMetricManager());

        /// <summary>
        /// The BFF executor of another start signed in with these tokens (SignIn's).
        /// </summary>
        public BffHttpExecutor BffOf(SydenorOAuthTokenService tokens) =>
            new BffHttpExecutor(new HttpRequestManager(Clients, tokens, Cancellation, new SydenorHttpConfig()), tokens);

        /// <summary>
        /// The app's login manager on this data folder, as one start of the program has it, with
        /// the app's profile manager (a new one unless given); the user's container is not built.
        /// </summary>
        public LoginManager NewLoginManager(IUserProfileManager profiles = null) =>
            new LoginManager(new AppSettingsManager(Messenger), Fake.Of<IUserContainer>(), Fake.Of<ILoggingManager>(), Tokens,
                Requests, Cancellation, Messenger, null, TokenData, profiles ?? NewProfileManager());

        /// <summary>
        /// The app's own container, built as the start builds it (the engine's SystemConfig call,
        /// then AppBootstrapper's), with the settings pointed at this server; IoC then resolves the
        /// app's services. Dispose signs the user out (which stops the user's devices and hubs)
        /// and releases the single-instance lock the start takes.
        /// </summary>
        public ILoginManager StartApp()
        {
            AppBootstrapper.SystemConfig();
            AppConfig.LoadForTests(string.Join("\n", Host.Urls.Select(s => $"{s.Key} = {s.Value}")));
            I18nUtils.Init();
            new AppBootstrapper().Initialize();
            return appLogin = IoC.Get<ILoginManager>();
        }

        private ILoginManager appLogin;

        /// <summary>
        /// Another start of the program signed in with the account, as the deep link signs in (a
        /// custom token of the server exchanged for the tokens): its own token service and messenger.
        /// </summary>
        public (SydenorOAuthTokenService Tokens, EventAggregator Messenger) SignIn(string email)
        {
            var messenger = new EventAggregator();
            var tokens = new SydenorOAuthTokenService(messenger, new RealDateTimeProvider(), new JwtTokenDataProvider(), Clients, TokenData);
            tokens.SetUserToken(OnLoop(() => tokens.ExchangeCustomToken(Host.State.IssueCustomToken(Host.State.AccountByEmail(email)))));
            return (tokens, messenger);
        }

        /// <summary>
        /// Whether a line of the server's log holds the text.
        /// </summary>
        public bool Logged(string text)
        {
            lock (Log)
                return Log.Any(line => line.Contains(text));
        }

        /// <summary>
        /// Runs frames of the engine loop until done says so.
        /// </summary>
        public static void RunUntil(Func<bool> done)
        {
            var clock = Stopwatch.StartNew();
            while (!done())
            {
                if (clock.Elapsed > TimeSpan.FromSeconds(30))
                    throw new TimeoutException("The awaited state did not come within 30 s.");
                EngineLoop.RunFrame();
                Thread.Sleep(5);
            }
        }

        /// <summary>
        /// Runs the work on the engine loop's thread, as the program runs a sign-in, with frames until
        /// it ends, and gives its result or throws its error.
        /// </summary>
        public static T OnLoop<T>(Func<Task<T>> work)
        {
            EngineLoop.RunFrame();
            var task = work();
            var clock = Stopwatch.StartNew();
            while (!task.IsCompleted)
            {
                if (clock.Elapsed > TimeSpan.FromSeconds(30))
                    throw new TimeoutException("The work did not end within 30 s.");
                EngineLoop.RunFrame();
                Thread.Sleep(5);
            }
            return task.GetAwaiter().GetResult();
        }

        public void Dispose()
        {
            if (appLogin != null)
            {
                appLogin.Logout();
                WindowsAppSingleton.StopAsSingletonApp();
            }
            Host.DisposeAsync().AsTask().GetAwaiter().GetResult();
        }
    }
}
