/*
 * Handles ShowSubscriptionCommand. It first starts an analytics event. Desktop platforms then open
 * an account-portal page in the browser; other platforms show a subscription info dialog. The web
 * path publishes loading-state messages on the UI thread before and after it looks up the URL, so
 * listeners can show progress in between.
 */
using Caliburn.Micro;
using PeldaRia.Configurations;
using Sydenor.Backend.Http.UrlProvider;
using Sydenor.Backend.Http.UrlProvider.AccountPortal;
using Sydenor.UI.Common;
using Sydenor.UI.Common.Dialog;
using Sydenor.UI.Sys.AppCommand;
using Sydenor.UI.Sys.RemoteAnalytics;
using Sydenor.Backend.User.Subscription;
using PeldaRia.Analytics;
using PeldaRia.Common;
using PeldaRia.UI;
using PeldaRia.Utils.Threading;

namespace Sydenor.UI.Subscription.Command
{
    public class ShowSubscriptionCommandProcessor : AppCommandProcessorBase<ShowSubscriptionCommand>
    {
        private readonly IAnalyticEventManager analyticEventManager;
        private readonly IUserSubscriptionManager userSubscriptionManager;
        private readonly SydenorUrlProvider urlProvider;
        private readonly IEventAggregator messenger;

        public ShowSubscriptionCommandProcessor(
          IBuildConfig buildConfig,
          IAnalyticEventManager analyticEventManager,
          IUserSubscriptionManager userSubscriptionManager,
          SydenorUrlProvider urlProvider,
          IEventAggregator messenger
        )
        {
            this.analyticEventManager = analyticEventManager;
            this.userSubscriptionManager = userSubscriptionManager;
            this.urlProvider = urlProvider;
            this.messenger = messenger;
        }

        public override void Process(ShowSubscriptionCommand command)
        {
            // The analytics send is started and not awaited, so the event does not delay showing
            // the page or dialog.
            analyticEventManager.CreateEventDataCollector("buy_now_clicked").SendAsync().AsyncCall();
            if (Platform.IsDesktop)
                ShowSubscriptionWebPage();
            else
                SubscriptionDialogFactory.CreateSubscriptionInfoDialog().ShowDialog();
        }

        /// <summary>
        /// Because this is async void, Process returns as soon as the first await is reached; the
        /// rest, including the final loading message, runs later.
        /// </summary>
        private async void ShowSubscriptionWebPage()
        {
            messenger.PublishOnUIThread(new SubscriptionWebPageLoadingStateMessage(true));

            try
            {
                // A paused subscription leads to the general account page, any other state to the
                // plan-change page. The signed-in URL is fetched asynchronously before opening.
                UIUtils.OpenUrl(await urlProvider.GetAuthUrl(userSubscriptionManager.UserSubscription.IsPaused
                        ? AccountPortalAuthUrl.Account
                        : AccountPortalAuthUrl.SubscriptionChangePlan));
            }
            catch
            {
                // Any exception from fetching or opening the signed-in URL falls back to the
                // public plan-change page, even for a paused subscription.
                UIUtils.OpenUrl(urlProvider.GetPublicUrl(AccountPortalAuthUrl.SubscriptionChangePlan.ToPublic()));
            }

            // Loading is reported as finished after either the signed-in or the fallback URL has
            // been opened.
            messenger.PublishOnUIThread(new SubscriptionWebPageLoadingStateMessage(false));
        }
    }
}
