/*
 * Turns a start-route deep link into a training start by building ride settings for the linked
 * route id and dispatching them as a StartTrainingCommand.
 */
using System;
using Sydenor.Backend.Route.DeepLink;
using Sydenor.Backend.Sys;
using Sydenor.Backend.Sys.AppCommand;
using Sydenor.Backend.Training.Command;
using Sydenor.UI.Sys.UserDeepLink;

namespace Sydenor.UI.Route.DeepLink
{
    public class StartRouteResolver : DeepLinkMessageResolverBase<StartRouteDeepLinkMessage>
    {
        private readonly IAppCommandDispatcher commandDispatcher;

        public StartRouteResolver(IAppCommandDispatcher commandDispatcher)
        {
            // A null dispatcher is rejected at construction, so Resolve needs no check.
            this.commandDispatcher = commandDispatcher ?? throw new ArgumentNullException(nameof(commandDispatcher));
        }

        protected override void Resolve(StartRouteDeepLinkMessage message)
        {
            // The three flags are all passed as false; only the route id comes from the message.
            var parameters = Backend.Utils.Training.TrainingPrepareSettingsData.CreateRide(message.RouteId, false, false, false);
            commandDispatcher.Dispatch(new StartTrainingCommand(parameters));
        }
    }
}
