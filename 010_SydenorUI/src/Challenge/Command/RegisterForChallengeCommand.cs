/*
 * Defines a command carrying a challenge id and the processor that asks the challenge manager to
 * register the user for that challenge. Process starts the registration without waiting for it.
 * Any exception from the manager is caught and turned into a localized error toast, while success
 * produces no UI here.
 */
using Sydenor.Backend.Challenge;
using Sydenor.Backend.Sys.AppCommand;
using Sydenor.Backend.Translation;
using Sydenor.UI.Common.Styles;
using Sydenor.UI.Sys.AppCommand;
using Sydenor.UI.UIToolkit.Toasts;
using PeldaRia.Utils.Threading;
using System;
using System.Threading.Tasks;

namespace Sydenor.UI.Challenge.Command
{
    public class RegisterForChallengeCommand : IAppCommand
    {
        public string ChallengeId { get; }
        public RegisterForChallengeCommand(string challengeId)
        {
            ChallengeId = challengeId;
        }
    }
    public class RegisterForChallengeCommandProcessor : AppCommandProcessorBase<RegisterForChallengeCommand>
    {
        readonly IChallengeManager challengeManager;

        public RegisterForChallengeCommandProcessor(IChallengeManager challengeManager)
        {
            this.challengeManager = challengeManager;
        }

        public override void Process(RegisterForChallengeCommand command)
        {
            // AsyncCall lets Process return at once, so whoever dispatched the command is not held
            // up by the backend request.
            DoRegistrationAsync(command.ChallengeId).AsyncCall();
        }

        async Task DoRegistrationAsync(string challengeId)
        {
            try
            {
                await challengeManager.RegisterToChallengeAsync(challengeId);
            }
            catch
            {
                // The catch takes every exception type, so each failure shows the same join-error
                // toast.
                new Toast(I18n.Get("ChallengeJoinErrorMessage"), ToastStyle.Error).Show();
            }
        }
    }
}
