/*
 * Logs in with a custom token carried by a deep link, first ending any current session. After a
 * successful login it dispatches a command that navigates to the start-up screen.
 */
using System;
using System.Threading.Tasks;
using Sydenor.Backend.Auth;
using Sydenor.UI.Common.Command;
using PeldaRia.Utils.Threading;

namespace Sydenor.UI.Sys.UserDeepLink.MessageResolvers
{
    public class LoginByCustomTokenResolver : DeepLinkMessageResolverBase<LoginByCustomTokenDeepLinkMessage>
    {
        private readonly ILoginManager loginManager;
        private static readonly NLog.ILogger Log = global::PeldaRia.Logging.SydenorLogger.GetLogger();

        public LoginByCustomTokenResolver(ILoginManager loginManager)
        {
            this.loginManager = loginManager ?? throw new ArgumentNullException(nameof(loginManager));
        }

        protected override void Resolve(LoginByCustomTokenDeepLinkMessage message)
        {
            // If there's an existing user session, log out before logging in again
            if (this.loginManager.IsLogged)
            {
                Log.Info("Auth - LoginByCustomToken: existing user session found, logging out before new login");
                this.loginManager.Logout();
            }

            // The continuation runs on the synchronization context captured at this call, so the
            // dispatch below runs on the caller's context.
            // TaskScheduler.FromCurrentSynchronizationContext throws if this method runs where no
            // context is set.
            this.loginManager.LoginByCustomToken(message.CustomToken)
                .ContinueWith(task =>
                {
                    // A failed login is only logged and navigation is skipped. The continuation
                    // itself finishes normally.
                    if (task.IsFaulted)
                    {
                        Log.Error(task.Exception, "Login by custom token deep link failed");
                        return;
                    }

                    Log.Info("Login by custom token deep link succeeded, navigating to dashboard");
                    UIController.Instance.AppCommandDispatcher
                        .Dispatch(new NavigateToStartUpScreenCommand());
                }, TaskScheduler.FromCurrentSynchronizationContext())
                .AsyncCall();
        }
    }
}
