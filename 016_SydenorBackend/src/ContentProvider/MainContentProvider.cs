/*
 * Acts as one content provider for callers by dispatching to registered sub-providers.
 * Initialization runs all providers' initialization at once and succeeds only if every one does;
 * MandatoryDataInit stores that outcome in MandatoryDataReady. Container and load-more requests
 * try providers in turn, moving on while one throws ContentAddressNotSupportedException, and
 * return the first real answer. Composite results are filled in by BuildComposite, which calls
 * GetContentContainerAsync again for child composites still lacking containers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PeldaRia.Logging;
using Sydenor.Backend.ContentProvider.Container;
using Sydenor.Backend.ContentProvider.Exceptions;
using Sydenor.Backend.ContentProvider.LoadMore;
using Sydenor.Http.Exceptions;
using SoldeTia.Bff.Client.Model.Exceptions;
using SoldeTia.Bff.Model.Response;

using ILogger = NLog.ILogger;

namespace Sydenor.Backend.ContentProvider
{
    public sealed class MainContentProvider: IContentProvider, IUserMandatoryDataLoader
    {
        private static readonly ILogger Log = SydenorLogger.GetLogger();


        /// <summary>
        /// HashSet enumeration order does not follow registration, so when two providers accept an
        /// address, which one answers is not fixed by the order they were added.
        /// </summary>
        public HashSet<IContentProvider> RegisteredContentProviders { get; } = new ();
        public bool MandatoryDataReady { get; private set; }

        private static bool DebugLog => Settings.AppConfig.Debug.DebugContentProviders && Log.IsDebugEnabled;

        public async Task<bool> InitializeContentProvider( CancellationToken ct = default )
        {
            // Select is lazy, so the tasks start when Task.WhenAll enumerates them; with no
            // providers the result array is empty and All returns true.
            var tasks = RegisteredContentProviders.Select( p => p.InitializeContentProvider( ct ) );

            try
            {
                var results = await Task.WhenAll( tasks );
                return results.All( r => r );
            }
            catch( Exception e )
            {
                // Any provider exception, cancellation included, turns the whole result into false
                // instead of propagating.
                Log.Warn( e, "Failed to initialize content providers!" );
                return false;
            }

        }

        public async Task<bool> MandatoryDataInit( CancellationToken ct )
        {
            var initResult = await InitializeContentProvider( ct );
            // Overwritten on each call, so it reflects the latest attempt only.
            MandatoryDataReady = initResult;
            return initResult;
        }

        public void RegisterContentProvider( IContentProvider contentProvider )
        {
            // A registered MainContentProvider would make dispatch call into another dispatcher;
            // the class is sealed, so this matches exactly this type.
            if ( contentProvider is MainContentProvider )
                throw new ArgumentException( "The type of the given content provider is not permitted!",
                    nameof( contentProvider ) );

            RegisteredContentProviders.Add( contentProvider );
        }

        public async Task<IReadOnlyList<IContentContainer>?> LoadMoreAsync(IAddressable address,
            ILoadMoreContext loadMore, CancellationToken ct = default)
        {
            foreach( var provider in RegisteredContentProviders )
            {
                try
                {
                    // Exceptions other than ContentAddressNotSupportedException, including the
                    // InvalidOperationException below, reach the caller unchanged and stop the
                    // search.
                    var result = await provider.LoadMoreAsync( address, loadMore, ct );

                    if( result == null )
                        throw new InvalidOperationException(
                            "Provider returned null during load-more content request which is not allowed!" +
                            "The provider should throw exception instead. Null values are skipped." +
                            $"Provider: {provider.GetType().Name}, Address: {address}" );

                    return result;
                }
                catch( ContentAddressNotSupportedException e )
                {
                    if (DebugLog)
                        Log.Debug(e,"Unsupported content provider! ex: {Message}", e.Message);
                }
            }

            throw new ContentAddressNotSupportedException( this, address );

        }

        public async Task<IContentContainer> GetContentContainerAsync( IAddressable address,
            bool forceLoad = false, CancellationToken ct = default )
        {
            foreach( var registeredProvider in RegisteredContentProviders )
            {
                try
                {
                    var container = await registeredProvider.GetContentContainerAsync( address, forceLoad, ct );
                    // Checked after the provider returns, so a provider that ignored the token
                    // still cannot hand back a result for a cancelled request.
                    ct.ThrowIfCancellationRequested();

                    // This exception is caught by the general handler below and reaches the caller
                    // wrapped in FailedToLoadContentException.
                    if( container == null )
                        throw new InvalidOperationException(
                            "Provider returned null during content request which is not allowed!" +
                            "The provider should throw exception instead. Null values are skipped." +
                            $"Provider: {registeredProvider.GetType().Name}, Address: {address}" );

                    if( container is not ICompositeContentContainer parent )
                        return container;

                    // No token is passed, so cancellation during child loading is noticed only by
                    // the check after it.
                    await BuildComposite( parent, forceLoad );
                    ct.ThrowIfCancellationRequested();

                    return parent;
                }
                catch( ContentAddressNotSupportedException e )
                {
                    if (DebugLog)
                        Log.Debug(e, "Content provider cannot build such container! Addr: {Addr}, ex: {Message}", address, e.Message);
                }
                catch ( OperationCanceledException e )
                {
                    // This handler sits before the general one so cancellation is rethrown as is
                    // rather than wrapped as a load failure.
                    if (DebugLog)
                        Log.Debug(e, $"Get content operation cancelled for address: {address}");
                    throw;
                }
                catch( Exception e )
                {

                    // Any other failure, including one from building children, ends the search:
                    // later providers are not tried and the cause is kept as inner exception.
                    throw new FailedToLoadContentException(this, address,
                        "Content container data load has failed!\n" +
                        $"Provider: {registeredProvider.GetType().Name}\n" +
                        $"Address: {address}\n" +
                        ExtractExceptionMessage( e ),
                        e
                    );
                }
            }

            throw new ContentAddressNotSupportedException( this, address );
        }

        /// <summary>
        /// Walks children depth first: plain containers are skipped, built composites are descended
        /// into, unbuilt ones are loaded only with forceLoad or Preload. Example with forceLoad
        /// false: children [plain A, built B, unbuilt C without Preload, unbuilt D with Preload]
        /// skip A and C, recurse into B and load D.
        /// </summary>
        private async Task BuildComposite( ICompositeContentContainer parent, bool forceLoad )
        {
            foreach( var contentContainer in parent.Containers ?? new List<IContentContainer>() )
            {
                if( contentContainer is not ICompositeContentContainer composite )
                    continue;

                // Container must be built because it is not built!
                if( !composite.ContainersSet )
                {
                    if( !forceLoad && !composite.Preload )
                        continue;

                    try
                    {
                        // Passing forceLoad true makes the nested call build every unbuilt
                        // composite below this child as well; with no token passed, this load
                        // cannot be cancelled.
                        var childCont = await GetContentContainerAsync( composite.Address, true ) as ICompositeContentContainer;

                        if( childCont == null )
                            // The provider is suspected to not return composite content container for some reason!
                            throw new ArgumentException(
                                $"The container has to be composite container! Addr: {composite.Address}");


                        // Copies the loaded children into the existing instance, so the parent
                        // keeps its reference.
                        composite.SetContainers( childCont.Containers );
                    }
                    catch( FailedToLoadContentException e )
                    {
                        // A failed child is marked faulted and its siblings still get processed;
                        // other exceptions, such as the ArgumentException above, leave this
                        // method.
                        composite.SetAsFaulted( e );
                    }
                    // The nested load has already built this child's own composites, so no further
                    // descent is needed.
                    continue;
                }

                await BuildComposite( composite, forceLoad );
            }
        }

        /// <summary>
        /// Cases are tested top down and the first match wins, so the validation case with neither
        /// code nor message stays ahead of the general one. Example: a validation exception with a
        /// null Error matches the first case and reports the HTTP status and raw response.
        /// </summary>
        private static string ExtractExceptionMessage( Exception ex )
        {
            /**
             *
             * Unpack error messages of particular exceptions.
             *
             */


            switch( ex )
            {
                case ApiGatewayValidationException apiGtwExc1 when apiGtwExc1.Error?.Code == null &&
                                                                   apiGtwExc1.Error?.Message == null:

                    return
                        $"Err: {ex.Message}, Code: {(int)apiGtwExc1.HttpStatusCode}, Detail: {apiGtwExc1.RawResponseContent}";

                case ApiGatewayValidationException apiGtwExc2:
                    return $"Err: {ex.Message}, GtwErr: {apiGtwExc2.Error}";

                case ApiGatewayResponseException apiGtwException:
                    return $"Err: {ex.Message}, Code: {(int)apiGtwException.HttpStatusCode}, Detail: {apiGtwException.RawResponseContent}";

                // A BFF error missing Code or Message falls through to the default text.
                case BffApiErrorException bccEx when bccEx.Error is { Code: not null, Message: not null }:
                    return $"Code: {bccEx.Error.Code}, Err: {bccEx.Error.Message}, TraceId: {bccEx.Error.TraceId}";
                default:
                    return "Err: " + ex.Message;
            }

        }
    }
}
