/*
 * Sends analytics events for successful and failed logins through the injected
 * IAnalyticEventManager. Each public method first registers context collectors and only then
 * creates and sends the named event: user data plus login context on success, and login context
 * plus a failure reason on failure. Any exception from building or sending is logged as a warning
 * and swallowed, so callers awaiting these methods never see analytics errors.
 */
using System;
using System.Threading.Tasks;
using JetBrains.Annotations;
using NLog;
using Sydenor.Backend.Auth.Model;
using Sydenor.Backend.AnalyticsNew;
using Sydenor.Backend.User.Model;
using PeldaRia.Analytics;
using PeldaRia.Analytics.Context.Analytics;
using PeldaRia.Logging;

namespace Sydenor.Backend.Auth.Analytics
{
    [UsedImplicitly]
    public class LoginAnalyticsEventManager : ILoginAnalyticsEventManager
    {
        private const string LoginSucceededEvent = "login";
        private const string LoginFailedEvent = "login_failed";

        private static readonly ILogger Log = SydenorLogger.GetLogger();

        private readonly IAnalyticEventManager analyticEventManager;

        public LoginAnalyticsEventManager(IAnalyticEventManager analyticEventManager)
        {
            this.analyticEventManager = analyticEventManager;
        }

        /// <summary>
        /// A null userData throws when its Email is read, and that exception is caught and logged
        /// like any other send failure.
        /// </summary>
        public async Task SendLoginSucceededAsync(AuthType authType, IUserProfile userData)
        {
            try
            {
                CreateUserContext(userData);
                CreateLoginContext(authType);
                await SendEventAsync(LoginSucceededEvent);
            }
            catch (Exception e)
            {
                Log.Warn(e, "Send event: {Event} has failed", LoginSucceededEvent);
            }
        }

        /// <summary>
        /// The failure path registers no user context, only the provider, the auto-login flag and
        /// the reason string.
        /// </summary>
        public async Task SendLoginFailedAsync(AuthType authType, string reason)
        {
            try
            {
                CreateLoginContext(authType);

                analyticEventManager.RegisterEventFailedContext(LoginFailedEvent, reason);
                await SendEventAsync(LoginFailedEvent);
            }
            catch (Exception e)
            {
                Log.Warn(e, "Send event: {Event} has failed", LoginFailedEvent);
            }
        }

        private void CreateUserContext(IUserProfile userData)
        {
            analyticEventManager.CreateContextDataCollector<UserAnalyticsContextCollector>()
                .WithEmail(userData.Email)
                .WithFirebaseUID(userData.FirebaseUid)
                .Register();
        }

        /// <summary>
        /// The auto-login flag is true only for AuthType.UserId, so every other auth type is
        /// reported as a manual login.
        /// </summary>
        private void CreateLoginContext(AuthType authType)
        {
            analyticEventManager.CreateContextDataCollector<AuthenticationAnalyticsContextCollector>()
                .WithProvider(authType.ToAnalyticValue())
                .WithAutoLogin(authType == AuthType.UserId)
                .Register();
        }

        private async Task SendEventAsync(string eventName)
        {
            await analyticEventManager.CreateEventDataCollector(eventName).SendAsync();
        }
    }
}
