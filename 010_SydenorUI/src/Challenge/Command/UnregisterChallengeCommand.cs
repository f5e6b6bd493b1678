/*
 * Defines a command carrying a challenge id and the processor that asks the challenge manager to
 * remove the user from that challenge. Process starts the request without waiting for it. Any
 * exception is caught and shown as a localized leave-error toast, while success produces no UI
 * here.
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
    public class UnregisterChallengeCommand : IAppCommand
    {
        public string ChallengeId { get; }
        public UnregisterChallengeCommand(string challengeId)
        {
            ChallengeId = challengeId;
        }
    }
    public class UnregisterFromChallengeCommandProcessor : AppCommandProcessorBase<UnregisterChallengeCommand>
    {
        readonly IChallengeManager challengeManager;

        public UnregisterFromChallengeCommandProcessor(IChallengeManager challengeManager)
        {
            this.challengeManager = challengeManager;
        }

        public override void Process(UnregisterChallengeCommand command)
        {
            // AsyncCall lets Process return at once instead of waiting for the backend call to
            // finish.
            DoUnregistrationAsync(command.ChallengeId).AsyncCall();
        }

        async Task DoUnregistrationAsync(string challengeId)
        {
            try
            {
                await challengeManager.UnregisterFromChallengeAsync(challengeId);
            }
            catch
            {
                // Every exception type lands here and shows the same leave-error toast.
                new Toast(I18n.Get("ChallengeLeaveErrorMessage"), ToastStyle.Error).Show();
            }
        }
    }
}
