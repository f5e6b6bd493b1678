/*
 * Hands out named cancellation tokens and cancels them by level, passing every source operation to
 * a cancellation source provider. The tokens form a tree: Root is above the operation token, which
 * is above the user-operation token, and each can have custom children addressed by id. Cancelling
 * a level also cancels everything below it. Cancelling without reinit leaves the cancelled source
 * in place, so later token requests return an already-cancelled token until that source is
 * disposed and recreated.
 */
using System.Threading;
using NLog;
using Sydenor.Http;
using PeldaRia.Logging;

namespace Sydenor.Backend.Common.Cancellation
{
    public class CancellationManager : ICancellationManager
    {
        private static readonly ILogger Log = SydenorLogger.GetLogger();
        
        private readonly ICancellationSourceProvider cancellationSourceProvider;

        public CancellationManager(ICancellationSourceProvider cancellationSourceProvider)
        {
            // A null argument falls back to the Caliburn IoC container, so in that case the
            // provider must be registered there.
            this.cancellationSourceProvider = cancellationSourceProvider ?? Caliburn.Micro.IoC.Get<ICancellationSourceProvider>();
        }

        public void CancelAllOperations()
        {
            // This also cancels the user-operation token and every custom child below the
            // operation token.
            cancellationSourceProvider.Cancel(CancellationTokenSourceDefinitions.OperationTokenDefinition);
            Log.Info($"All API operation was canceled");
        }

        public void CancelAllUserOperation()
        {
            cancellationSourceProvider.Cancel(CancellationTokenSourceDefinitions.UserOperationTokenDefinition);
            Log.Info($"All user operation was canceled");
        }

        public void CancelAll()
        {
            cancellationSourceProvider.Cancel(CancellationTokenSourceDefinitions.RootTokenDefinition);
            Log.Info($"All tokens was canceled");
        }

        public void CancelCustomChildUserToken(string id, bool reinit = false)
        {
            // Builds the same child definition that the getter methods use, so the id must match
            // the one used to get the token.
            var td = CancellationTokenSourceDefinitions.UserOperationTokenDefinition.GetChildDefinition(id);

            CancelCustomToken(td, reinit);

            Log.Info("Custom user operation token with id {Id} was canceled", id);
        }
        
        public void CancelCustomChildOperationToken(string id, bool reinit = false)
        {
            var td = CancellationTokenSourceDefinitions.OperationTokenDefinition.GetChildDefinition(id);

            CancelCustomToken(td, reinit);

            Log.Info("Custom operation token with id {Id} was canceled", id);
        }

        public void CancelCustomChildRootToken(string id, bool reinit = false)
        {
            var td = CancellationTokenSourceDefinitions.RootTokenDefinition.GetChildDefinition(id);

            CancelCustomToken(td, reinit);

            Log.Info("Custom root token with id {Id} was canceled", id);
        }

        private void CancelCustomToken(TokenSourceDefinition tsd, bool reinit)
        {
            // With reinit, the source is cancelled and removed, so the next request for this id
            // creates a fresh, uncancelled source. Without reinit, the cancelled source stays and
            // is handed out again.
            if (reinit)
                cancellationSourceProvider.CancelAndDispose(tsd);
            else
                cancellationSourceProvider.Cancel(tsd);
        }

        public void UserInit()
        {
            // Disposes and removes the user-operation source and its children without cancelling
            // them, so the next GetUserOperationToken creates a new source linked to the operation
            // token.
            cancellationSourceProvider.Dispose(CancellationTokenSourceDefinitions.UserOperationTokenDefinition);
            Log.Info($"All user operation was disposed / restarted");
        }

        public CancellationToken GetOperationToken()
        {
            return cancellationSourceProvider.GetOperationTokenSource().Token;
        }

        public CancellationToken GetUserOperationToken()
        {
            return cancellationSourceProvider.GetUserOperationTokenSource().Token;
        }
        
        public CancellationToken GetRootToken()
        {
            return cancellationSourceProvider.GetRootTokenSource().Token;
        }

        public CancellationToken GetCustomChildUserOperationToken(string id)
        {
            return cancellationSourceProvider.GetCustomChildUserOperationSource(id).Token;
        }
        
        public CancellationToken GetCustomChildOperationToken(string id)
        {
            return cancellationSourceProvider.GetCustomChildOperationSource(id).Token;
        }

        public CancellationToken GetCustomChildRootToken(string id)
        {
            return cancellationSourceProvider.GetCustomChildRootTokenSource(id).Token;
        }

        public void Dispose()
        {
            cancellationSourceProvider?.Dispose();
        }
    }
}
