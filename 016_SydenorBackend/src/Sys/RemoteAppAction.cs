using System;
using System.Threading.Tasks;
using SoldeTia.Bff.Model.Basic;
using NLog;
using Sydenor.Backend.Http.DeepLink;
using Sydenor.Backend.Sys.Url;
using PeldaRia.Logging;

namespace Sydenor.Backend.Sys
{
    public class RemoteAppAction
    {
        private static readonly ILogger Log = SydenorLogger.GetLogger();

        private static readonly string DeeplinkPrefix = "com.sydenor://";

        public string ActionUrl { get; }

        /// <summary>
        /// Title (with or without param replacements, based on action type) of the action to show if there is no other way of displaying action on client.
        /// </summary>
        public string ActionTitle { get; }

        /// <summary>
        /// Optional for info action, mandatory for button.
        /// </summary>
        public string? ActionIconUrl { get; set; }

        /// <summary>
        /// Stays at the enum default when the URL constructor is used; only the contract
        /// constructor sets it.
        /// </summary>
        public RemoteAppActionType ActionType { get; set; }

        public RemoteAppAction(string appActionUrl, string? actionTitle = null, string? actionIconUrl = null)
        {
            this.ActionUrl = appActionUrl;
            this.ActionTitle = actionTitle;
            this.ActionIconUrl = actionIconUrl;
        }

        /// <summary>
        /// Maps the contract's action type onto the local enum; any value other than Button or Info
        /// throws ArgumentOutOfRangeException.
        /// </summary>
        public RemoteAppAction(RemoteAppActionContractData action)
        {
            this.ActionUrl = action.AppActionUrl;
            this.ActionTitle = action.ActionTitle;
            this.ActionIconUrl = action.ActionIconUrl;
            this.ActionType = action.Type switch
            {
                SoldeTia.Bff.Model.Basic.RemoteAppActionType.Button => RemoteAppActionType.Button,
                SoldeTia.Bff.Model.Basic.RemoteAppActionType.Info => RemoteAppActionType.Info,
                _ => throw new ArgumentOutOfRangeException(nameof(action.Type), $"Unsupported action type: {action.Type}")
            };
        }

        /// <summary>
        /// Determines whether the URL is a deeplink that can be processed by the application.
        /// </summary>
        public bool IsDeeplink => !string.IsNullOrEmpty(ActionUrl) && ActionUrl!.StartsWith(DeeplinkPrefix);

        /// <summary>
        /// Deeplink handling is synchronous, so only the URL branch is awaited. A null or empty
        /// ActionUrl is not a deeplink, so it goes to OpenUrl.
        /// </summary>
        public async Task Process()
        {
            if (this.IsDeeplink)
            {
                ProcessDeepLink(this.ActionUrl);
            }
            else
            {
                await OpenUrl(this.ActionUrl!);
            }
        }

        private static void ProcessDeepLink(string actionUrl)
        {
            var deepLinkProcessor = Caliburn.Micro.IoC.Get<DeepLinkProcessor>();
            if (deepLinkProcessor == null)
            {
                Log.Warn("Unable to process deeplink, DeepLinkProcessor is not available.");
                return;
            }

            // new Uri throws UriFormatException if the string is not a valid absolute URI.
            deepLinkProcessor.ProcessDeepLink(new Uri(actionUrl), false);
        }

        private static async Task OpenUrl(string actionUrl)
        {
            var urlOpener = Caliburn.Micro.IoC.Get<IUrlOpener>();
            if (urlOpener == null)
            {
                Log.Warn("Unable to open URL, IUrlOpener instance is not available.");
                return;
            }

            await urlOpener.OpenUrlAsync(actionUrl);
        }
    }
}
