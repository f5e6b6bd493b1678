/*
 * Registers the current user for the global challenge through GlobalChallengeManager and turns
 * failures into a log entry plus an error toast. Awaiting callers of RegisterForChallengeAsync
 * therefore get no exception from the registration call itself.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Sydenor.Backend.GlobalChallenge;
using Sydenor.Backend.Translation;
using Sydenor.UI.Common.Styles;
using Sydenor.UI.UIToolkit.Toasts;
using PeldaRia.Logging;
using SoldeTia.Bff.Client.Model.Exceptions;
using NLog;

namespace Sydenor.UI.GlobalChallenge
{
    public class GlobalChallengeRegistrationManager : IGlobalChallengeRegistrationManager
    {
        private readonly GlobalChallengeManager globalChallengeManager;
        
        private static readonly ILogger Log = SydenorLogger.GetLogger();

        public GlobalChallengeRegistrationManager(GlobalChallengeManager globalChallengeManager)
        {
            // The null check fails at construction rather than at the first registration attempt.
            this.globalChallengeManager = globalChallengeManager ?? throw new ArgumentNullException(nameof(globalChallengeManager));
        }

        public async Task RegisterForChallengeAsync(CancellationToken ct = default)
        {
            try
            {
                await globalChallengeManager.RegisterAsync(ct);
            }
            catch (BffApiErrorException exception) 
            {
                // Every BffApiErrorException takes this branch and is logged as a warning rather
                // than an error; the user sees the same join-error toast as in the other branches.
                Log.Warn("Attempt to register for global challenge failed because user is already registered. Status 409: {ErrorMessage}", exception.Message);
                new Toast(I18n.Get("GlobalChallengeJoinErrorMessage"), ToastStyle.Error).Show();
            }
            catch (System.Net.Http.HttpRequestException httpException)
            {
                Log.Error(httpException, "HTTP request failed during global challenge registration: {ErrorMessage}", httpException.Message);
                new Toast(I18n.Get("GlobalChallengeJoinErrorMessage"), ToastStyle.Error).Show();
            }
            catch (Exception ex)
            {
                // The catch-all comes last because C# rejects a specific handler placed after a
                // general one, since it could never be reached.
                Log.Error(ex, "Unexpected error occurred while registering for global challenge: {ErrorMessage}", ex.Message);
                new Toast(I18n.Get("GlobalChallengeJoinErrorMessage"), ToastStyle.Error).Show();
            }
        }
    }
}
