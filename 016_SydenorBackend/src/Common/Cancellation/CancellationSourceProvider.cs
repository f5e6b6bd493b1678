using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;

namespace Sydenor.Backend.Common.Cancellation
{
    /// <summary>
    /// Holds one source per definition, created on first request. A child is linked to its parent's
    /// token, so cancelling a parent reaches every descendant.
    /// </summary>
    public class CancellationSourceProvider : ICancellationSourceProvider
    {
        private readonly ConcurrentDictionary<TokenSourceDefinition, CancellationTokenSource> sources;
        
        public CancellationSourceProvider()
        {
            sources = new ConcurrentDictionary<TokenSourceDefinition, CancellationTokenSource>();
        }

        public void Dispose()
        {
            // Iterates over a snapshot, because CancelAndDispose removes keys. Keys already
            // removed as children of an earlier key are skipped by the lookup in
            // SelfAndChildDestroy.
            foreach (var tsDef in sources.Keys.ToList())
                CancelAndDispose(tsDef);
        }

        #region      <<<< ROOT TOKEN SPECIFIC OPERATIONS (NOT CHILD OF ANY TOKEN, CONCLUSIVE ACROSS ALL TOKENS) >>>>

        public CancellationTokenSource GetRootTokenSource()
        {
            return GetTokenSource(CancellationTokenSourceDefinitions.RootTokenDefinition);
        }

        /// <summary>
        /// Use this if you need to have a child token, which is neither User token nor Operation token
        /// </summary>
        public CancellationTokenSource GetCustomChildRootTokenSource(string id)
        {
            var token = CancellationTokenSourceDefinitions.RootTokenDefinition.GetChildDefinition(id);
            return GetTokenSource(token);
        }

        /// <summary>
        /// Returns the source of the given definition, a missing one is created linked to its parent source.
        /// </summary>
        private CancellationTokenSource GetTokenSource(TokenSourceDefinition tsId)
        {
            // Missing ancestors are created first. Asking for a user-operation child creates Root,
            // then Operation, then UserOperation. Under a race the factory may run more than once,
            // but only one result is stored.
            return sources.GetOrAdd(tsId, s =>
            {
                if (!tsId.HasParent)
                    return new CancellationTokenSource();
                
                // A parent that was cancelled but is still registered gives a child that is
                // already cancelled.
                return CancellationTokenSource.CreateLinkedTokenSource(GetTokenSource(tsId.GetParentDefinition()).Token);
            });
        }

        #endregion <<<< ROOT TOKEN SPECIFIC OPERATIONS ( CHILD OF ROOT TOKEN, CONCLUSIVE ACROSS ALL TOKENS) >>>>

        #region      <<<< USERLESS OPERATION SPECIFIC >>>>

        /// <summary>
        /// Do not use it for post ride token source! Use GetCustomChildOperationSource instead
        /// </summary>
        public CancellationTokenSource GetOperationTokenSource()
        {
            return GetTokenSource(CancellationTokenSourceDefinitions.OperationTokenDefinition);
        }

        #endregion   <<<< USERLESS OPERATION SPECIFIC >>>>

        #region      <<<< USER RELATED OPERATION SPECIFIC >>>>

        public CancellationTokenSource GetUserOperationTokenSource()
        {
            return GetTokenSource(CancellationTokenSourceDefinitions.UserOperationTokenDefinition);
        }

        /// <summary>
        /// Use this if you need to have a child token, which cannot be shared with other user token childs
        /// </summary>
        public CancellationTokenSource GetCustomChildUserOperationSource(string id)
        {
            var token = CancellationTokenSourceDefinitions.UserOperationTokenDefinition.GetChildDefinition(id);
            return GetTokenSource(token);
        }

        public AggregatedCancellationTokenSource CreateTimeoutChildUserOperationSource(TimeSpan timeout)
        {
            // The returned source is not registered here, so the caller owns it and must dispose
            // it. Its Dispose leaves the user-operation source alive.
            return new AggregatedCancellationTokenSource(GetUserOperationTokenSource(), new CancellationTokenSource(timeout));
        }

        /// <summary>
        /// Use this if you need to have a child token, which cannot be shared with other operation token childs
        /// This will create operation token without associated user
        /// </summary>
        public CancellationTokenSource GetCustomChildOperationSource(string id)
        {
            var token = CancellationTokenSourceDefinitions.OperationTokenDefinition.GetChildDefinition(id);
            return GetTokenSource(token);
        }

        #endregion   <<<< USER RELATED OPERATION SPECIFIC >>>>



        #region      <<<< CONTROL METHODS >>>>

        /// <summary>
        /// Note: this cancels also all its child tokens
        /// </summary>
        public void Cancel(TokenSourceDefinition tsId)
        {
            // Sources stay registered after Cancel, so later getters receive them in their
            // cancelled state.
            SelfAndChildDestroy(tsId, source => source.Cancel());
        }

        /// <summary>
        /// Note: this cancels and also disposes (i.e., requires re initialization of token afterwards!) because CancellationTokenSource.cancel will not reset CancellationToken
        /// Note: this disposes also all its child tokens
        /// </summary>
        public void CancelAndDispose(TokenSourceDefinition tsId)
        {
            SelfAndChildDestroy(tsId,
                source =>
                {
                    source.Cancel();
                    source.Dispose();
                },
                definition => sources.TryRemove(definition, out _)
            );
        }

        /// <summary>
        /// Note: this disposes! Means it requires re-init of such token and is used for token, which won't be re-used anymore
        /// Note: this disposes also all its child tokens
        /// </summary>
        public void Dispose(TokenSourceDefinition tsId)
        {
            SelfAndChildDestroy(tsId,
                source => source.Dispose(),
                definition => sources.TryRemove(definition, out _)
            );
        }

        #endregion   <<<< CONTROL METHODS >>>>

        /// <summary>
        /// This (combined with additional actions) cancells/disposes all tokens, which were created with all its children recursively
        /// Cancellation purpose:
        ///     1. Child sources will have Cancelled state and their consumers should interpret this in isCancelled prop in operation catch block
        ///     2. Cancel operation of them will simply return, because of the state 1.
        ///     3. Consumers must ensure existence of dependencies before they call Cancel, to prevent creation of unnecessary token sources
        /// </summary>
        private void SelfAndChildDestroy(
            TokenSourceDefinition tsId, 
            Action<CancellationTokenSource> destroyAction,
            Action<TokenSourceDefinition> removalAction = null
        )
        {
            // Unknown definitions are ignored, so destroying never creates sources.
            if (!sources.TryGetValue(tsId, out var parentSource))
                return;

            destroyAction(parentSource);
            
            // Removal follows dispose, so the next Get for this definition creates a new source
            // instead of returning a disposed one.
            removalAction?.Invoke(tsId);
                
            // Children are found by their ParentId string only. The explicit walk is needed for
            // dispose and removal, because linking propagates only cancellation.
            foreach (var k in sources.Keys.Where(k => k.HasParent && k.ParentId == tsId.Id).ToList())
                SelfAndChildDestroy(k, destroyAction, removalAction);
        }

        public int Count => sources.Count;
    }
}
