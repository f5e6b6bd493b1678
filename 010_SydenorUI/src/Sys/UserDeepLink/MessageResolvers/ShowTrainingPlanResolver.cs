/*
 * Handles the training-plan deep link by passing the message's TrainingPlanId to the redirection
 * helper, which is started through AsyncCall without being awaited.
 */
namespace Sydenor.UI.Sys.UserDeepLink.MessageResolvers
{
    public class ShowTrainingPlanResolver : DeepLinkMessageResolverBase<Sydenor.Backend.Http.DeepLink.Messages.ShowTrainingPlanDeepLinkMessage>
    {
        protected override void Resolve(Sydenor.Backend.Http.DeepLink.Messages.ShowTrainingPlanDeepLinkMessage message)
        {
            global::PeldaRia.Utils.Threading.SafeAsyncCallExtension.AsyncCall(global::Sydenor.Backend.Sys.AddressRedirectionDeeplinkResolver.GoToTrainingPlanDetail(message.TrainingPlanId));
        }
    }
}
