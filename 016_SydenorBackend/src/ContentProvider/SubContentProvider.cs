/*
 * Base for providers that answer content and load-more requests by looking up fetch delegates
 * registered per address. Subclasses register them in SetSupportedContent, which the default
 * InitializeContentProvider calls, so lookups before that find nothing and throw
 * ContentAddressNotSupportedException, which MainContentProvider takes as a cue to try the next
 * provider. Keys are matched with SupportedAddressableComparer, which also compares parameters for
 * dashboard and swim-lane-detail addresses.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using PeldaRia.Logging;
using Sydenor.Backend.ContentProvider.Container;
using Sydenor.Backend.ContentProvider.Exceptions;
using Sydenor.Backend.ContentProvider.LoadMore;
using Sydenor.Backend.ContentProvider.Messages;

using ILogger = NLog.ILogger;

namespace Sydenor.Backend.ContentProvider
{
    public abstract class SubContentProvider: EventAggregatorSubscriber, IContentProvider
    {
        protected static readonly ILogger Log = SydenorLogger.GetLogger();

        protected SubContentProvider() : base( null, true )
        {
            
        }

        /// <summary>
        /// Concurrent maps let registration and lookups run on different threads.
        /// </summary>
        private readonly ConcurrentDictionary<IAddressable,
                Func<IAddressable, bool, CancellationToken,Task<IContentContainer>>>
            supportedContainers = new( new SupportedAddressableComparer() );

        private readonly ConcurrentDictionary<IAddressable,
                Func<IAddressable, ILoadMoreContext,CancellationToken, Task<IReadOnlyList<IContentContainer>?>>>
            supportedDynamicContent = new( new SupportedAddressableComparer() );

        private static bool DebugLog => Settings.AppConfig.Debug.DebugContentProviders && Log.IsDebugEnabled;

        public virtual Task<bool> InitializeContentProvider( CancellationToken ct = default )
        {
            SetSupportedContent();
            return Task.FromResult( true );
        }

        protected abstract void SetSupportedContent();

        public virtual async Task<IContentContainer> GetContentContainerAsync( IAddressable address,
            bool forceLoad = false, CancellationToken ct = default )
        {
            if( !supportedContainers.TryGetValue( address, out var fetchFunction ) )
                throw new ContentAddressNotSupportedException( this, address );

            // The delegate receives the caller's address rather than the stored key, so it can
            // read that request's own parameters.
            return await fetchFunction.Invoke( address, forceLoad, ct );
        }

        public virtual async Task<IReadOnlyList<IContentContainer>?> LoadMoreAsync( IAddressable address,
            ILoadMoreContext loadMore, CancellationToken ct = default )
        {

            if( !supportedDynamicContent.TryGetValue( address, out var fetchFunction ) )
                throw new ContentAddressNotSupportedException( this, address );

            return await fetchFunction.Invoke( address, loadMore, ct );
        }

        protected void AddContainerSupport( IAddressable address,
            Func<IAddressable,bool, CancellationToken, Task<IContentContainer>> fetchFunc )
        {
            // Registering an address the comparer treats as equal to an existing key replaces the
            // earlier delegate.
            supportedContainers.AddOrUpdate( address, fetchFunc, ( _, _ ) => fetchFunc );
        }

        protected void AddLoadMoreSupport( IAddressable address,
            Func<IAddressable,ILoadMoreContext, CancellationToken, Task<IReadOnlyList<IContentContainer>?>> fetchFunc )
        {
            supportedDynamicContent.AddOrUpdate( address, fetchFunc, ( _, _ ) => fetchFunc );
        }

        protected void PublishContainerUpdateMessage( params IAddressable[] addressesToSend )
        {
            foreach( var addr in addressesToSend )
            {
                if(DebugLog)
                    Log.Debug( "Publishing container update message for address: {Addr}", addr );

                // With no messenger nothing is published, though the debug line is still logged;
                // each address gets its own message.
                messenger?.PublishOnBackgroundThread( new ContainerUpdatedMessage( addr ) );
            }

        }
    }
}
