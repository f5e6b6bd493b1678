/*
 * Handles the deep link that opens an event's detail. It first fetches the event, then starts
 * navigation to the events tab and then to the event detail. Any failure is logged as a warning.
 */
using System;
using System.Threading.Tasks;
using Sydenor.Backend.Event;
using Sydenor.Backend.Event.Deeplink;
using Sydenor.Backend.Sys;
using Sydenor.UI.Sys.UserDeepLink;
using PeldaRia.Logging;
using PeldaRia.Utils.Threading;

namespace Sydenor.UI.Event.Deeplink
{
    public class ShowEventDetailResolver : DeepLinkMessageResolverBase<ShowEventDetailDeepLinkMessage>
    {
        private static readonly NLog.ILogger Log = SydenorLogger.GetLogger();

        private readonly IEventManager eventManager;

        public ShowEventDetailResolver(IEventManager eventManager)
        {
            this.eventManager = eventManager ?? throw new ArgumentNullException(nameof(eventManager));
        }

        protected override void Resolve(ShowEventDetailDeepLinkMessage message)
        {
            // Runs fire-and-forget, so Resolve returns before the fetch or the navigation
            // completes.
            TryNavigateToEventDetail(message.EventSessionId).AsyncCall();
        }

        private async Task TryNavigateToEventDetail(string eventSessionId)
        {
            try
            {
                // The result is discarded; if the fetch throws, control jumps to the catch and no
                // navigation happens.
                await eventManager.GetEventDetailAsync(eventSessionId);

                // Tab navigation is started before detail navigation; neither is awaited here.
                AddressRedirectionDeeplinkResolver.GoToEventTab().AsyncCall();
                AddressRedirectionDeeplinkResolver.GoToEventDetail(eventSessionId).AsyncCall();
            }
            catch (Exception e)
            {
                // Exceptions are logged as warnings and not rethrown.
                Log.Warn(e, "Failed to process {Deeplink}: {Message}", nameof(ShowEventDetailDeepLinkMessage), e.Message);
            }
        }
    }
}
