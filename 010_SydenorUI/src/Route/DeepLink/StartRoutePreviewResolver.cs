/*
 * Turns a route-preview deep link into a training start: preview settings are built from the route
 * detail file path in the message and dispatched as a StartTrainingCommand.
 */
using System;
using Sydenor.Backend.Route.DeepLink;
using Sydenor.Backend.Sys;
using Sydenor.Backend.Sys.AppCommand;
using Sydenor.Backend.Training.Command;
using Sydenor.UI.Sys.UserDeepLink;

namespace Sydenor.UI.Route.DeepLink
{
    public class StartRoutePreviewResolver : DeepLinkMessageResolverBase<StartRoutePreviewDeepLinkMessage>
    {
        private readonly IAppCommandDispatcher commandDispatcher;

        public StartRoutePreviewResolver(IAppCommandDispatcher commandDispatcher)
        {
            // A null dispatcher fails here at construction, so Resolve can dispatch without
            // checking it.
            this.commandDispatcher = commandDispatcher ?? throw new ArgumentNullException(nameof(commandDispatcher));
        }

        protected override void Resolve(StartRoutePreviewDeepLinkMessage message)
        {
            // Only the file path from the message is used; no route id is involved in a preview.
            var parameters = Backend.Utils.Training.TrainingPrepareSettingsData.CreateRouteCreatorPreview(message.RouteDetailFilePath);
            commandDispatcher.Dispatch(new StartTrainingCommand(parameters));
        }
    }
}
