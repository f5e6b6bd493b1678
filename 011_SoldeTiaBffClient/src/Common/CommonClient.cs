/*
 * Turns IBffOperation descriptions into HTTP calls and typed results. Callers build an operation
 * with a Create*Operation factory, which fixes the HTTP method and attaches a cancellation token,
 * then pass it to an Execute method. That method sends it through the injected executor, runs the
 * subclass's ValidateAsync on the response and, where a result is expected, the subclass's
 * DeserializeAsync. Failures in the non-raw Execute methods pass through HandleException, which
 * logs them and either wraps them in BffClientException or lets the original be rethrown.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using SoldeTia.Bff.Client.Model.Exceptions;
using SoldeTia.Bff.Model.Response;
using System.Threading;

namespace SoldeTia.Bff.Client.Common
{
    /**
     * The class description can be found in interface <see cref="IClient"/>.
     */
    internal abstract class CommonClient : IClient
    {
        // executor is used to send requests to the BFF
        private readonly IBffOperationExecutor executor;
        /// <summary>
        /// Shared with subclasses; also supplies the optional Logger, so every log call here uses
        /// ?. and is skipped when no logger is set.
        /// </summary>
        protected BffClientOptions Options { get; }

        protected CommonClient(IBffOperationExecutor executor, BffClientOptions options)
        {
            this.executor = executor;
            this.Options = options;
        }

        /// <summary>
        /// Each factory builds a BaseBffOperation with the same host, path and options; only the
        /// HTTP method differs.
        /// </summary>
        public IBffOperation CreateGetOperation(string host, string path, CancellationToken ct = default)
            => new BaseBffOperation(host, path, HttpMethod.Get, this.Options).WithCancellationToken(ct);

        public IBffOperation CreatePostOperation(string host, string path, CancellationToken ct = default)
            => new BaseBffOperation(host, path, HttpMethod.Post, this.Options).WithCancellationToken(ct);

        public IBffOperation CreateDeleteOperation(string host, string path, CancellationToken ct = default)
            => new BaseBffOperation(host, path, HttpMethod.Delete, this.Options).WithCancellationToken(ct);

        public IBffOperation CreatePutOperation(string host, string path, CancellationToken ct = default)
            => new BaseBffOperation(host, path, HttpMethod.Put, this.Options).WithCancellationToken(ct);

        public IBffOperation CreateHeadOperation(string host, string path, CancellationToken ct = default)
            => new BaseBffOperation(host, path, HttpMethod.Head, this.Options).WithCancellationToken(ct);

        // returns raw http response, caller is responsible for proper leftover cleaning, (disposing).
        // make sure you know, what you are doing.
        public async Task<HttpResponseMessage> ExecuteRawAsync(IBffOperation operation)
        {
            // Declared outside the try so the catch can dispose a response that was received but
            // then failed ValidateAsync; if the executor itself throws, it is still null and
            // nothing is disposed.
            HttpResponseMessage response = null;
            try
            {
                response = await this.executor.ExecuteBffOperationAsync(operation).ConfigureAwait(false);
                await this.ValidateAsync(response, operation.CancellationToken).ConfigureAwait(false);
                return response;
            }
            catch (Exception)
            {
                response?.Dispose();
                // Rethrows the original exception unchanged; unlike the other Execute methods,
                // nothing is logged and nothing is wrapped in BffClientException.
                throw;
            }
        }

        public async Task<T> ExecuteAsync<T>(IBffOperation operation)
        {
            if (operation == null)
            {
                throw new ArgumentNullException(nameof(operation));
            }

            try
            {
                // The using disposes the response once the body is deserialized, including when
                // ValidateAsync or DeserializeAsync throws.
                using (HttpResponseMessage response = await this.executor.ExecuteBffOperationAsync(operation).ConfigureAwait(false))
                {
                    // Validation runs before deserialization, so a rejected response never reaches
                    // DeserializeAsync and no success is logged.
                    await this.ValidateAsync(response, operation.CancellationToken).ConfigureAwait(false);
                    T result = await this.DeserializeAsync<T>(response, operation.CancellationToken).ConfigureAwait(false);
                    this.Options.Logger?.LogDebug("Operation finished successfully [Id: {Id}]", operation.Id);
                    return result;
                }
            }
            catch (Exception ex)
            {
                // HandleException throws a BffClientException for some exception types; for the
                // rest it only logs and returns, and the throw below rethrows the original with
                // its stack trace.
                HandleException(ex, this.Options, operation);
                throw;
            }
        }

        public async Task<ContractWithHttpMetadataWrapper<T>> ExecuteWithMetadataAsync<T>(IBffOperation operation)
        {
            if (operation == null)
            {
                throw new ArgumentNullException(nameof(operation));
            }

            try
            {
                using (HttpResponseMessage response = await this.executor.ExecuteBffOperationAsync(operation).ConfigureAwait(false))
                {
                    await this.ValidateAsync(response, operation.CancellationToken).ConfigureAwait(false);
                    // If the response is null, the wrapper's ResponseMetadata stays null.
                    HttpOperationResponseMetadata responseMetadata = null;
                    if (response != null)
                    {
                        responseMetadata = new HttpOperationResponseMetadata() { ETag = response.Headers?.ETag?.Tag };
                        // For a 204 No Content reply, or one without content, only ETag is filled
                        // and LastModified and ContentSize stay null; for example, a 200 with
                        // ContentLength 512 yields ContentSize 512.
                        if (response.Content != null && response.StatusCode != HttpStatusCode.NoContent)
                        {
                            responseMetadata.LastModified = response.Content.Headers?.LastModified;
                            responseMetadata.ContentSize = response.Content.Headers?.ContentLength;
                        }
                    }

                    T result = await this.DeserializeAsync<T>(response, operation.CancellationToken).ConfigureAwait(false);
                    this.Options.Logger?.LogDebug("Operation finished successfully [Id: {Id}]", operation.Id);
                    return new ContractWithHttpMetadataWrapper<T>()
                    {
                        Data = result,
                        ResponseMetadata = responseMetadata
                    };
                }
            }
            catch (Exception ex)
            {
                HandleException(ex, this.Options, operation);
                throw;
            }
        }

        /// <summary>
        /// Non-generic variant for calls whose body is ignored: the response is validated and
        /// disposed but never deserialized.
        /// </summary>
        public async Task ExecuteAsync(IBffOperation operation)
        {
            if (operation == null)
            {
                throw new ArgumentNullException(nameof(operation));
            }

            try
            {
                using (HttpResponseMessage response = await this.executor.ExecuteBffOperationAsync(operation).ConfigureAwait(false))
                {
                    await this.ValidateAsync(response, operation.CancellationToken).ConfigureAwait(false);
                    this.Options.Logger?.LogDebug("Operation finished successfully [Id: {Id}]", operation.Id);
                }
            }
            catch (Exception ex)
            {
                HandleException(ex, this.Options, operation);
                throw;
            }
        }

        /// <summary>
        /// Implemented by subclasses; receives the response that ValidateAsync accepted, and the
        /// operation's cancellation token.
        /// </summary>
        protected abstract Task<T> DeserializeAsync<T>(HttpResponseMessage response, CancellationToken ct);

        /// <summary>
        /// Implemented by subclasses; with no result to return, it can reject a response only by
        /// throwing, which routes the failure into the callers' catch blocks.
        /// </summary>
        protected abstract Task ValidateAsync(HttpResponseMessage response, CancellationToken ct);

        /// <summary>
        /// Cases are tested top to bottom, so an exception matching several patterns takes the
        /// first. HttpRequestException and unmatched types are logged with their inner chain and
        /// replaced by a BffClientException carrying the operation Id; the API, BFF, timeout,
        /// cancellation and invalid-grant cases only log and return, so the caller rethrows the
        /// original.
        /// </summary>
        private static void HandleException(Exception exception, BffClientOptions options, IBffOperation operation)
        {
            switch (exception)
            {
                case HttpRequestException hre:
                    LogExceptionWithInner(hre, (ex, msg, args) => options.Logger?.LogWarning(ex, msg, args),
                        "HTTP request failed [OperationId: {Id}]", new object[] { operation.Id });
                    throw new BffClientException(operation.Id, "HTTP request failed", hre);
                case BffApiErrorException baee:
                    options.Logger?.LogWarning(baee, "HTTP response was not valid [OperationId: {Id}, BffError: {@BffError}, StatusCode: {StatusCode}]", operation.Id, baee.Error, baee.StatusCode);
                    break;
                case BffApiException bae:
                    var message = bae.Message;
                    var baseEx = bae.GetBaseException();
                    // Logs at Information rather than Warning; when the exception message is null,
                    // the innermost exception's message is used instead.
                    options.Logger?.LogInformation("HTTP response failed [OperationId: {Id}, StatusCode: {StatusCode}, Message: {Message}]", operation.Id, bae.StatusCode, message ?? baseEx.Message);
                    break;
                case BffException bfe:
                    options.Logger?.LogWarning(bfe, "BFF Exception [OperationId: {Id}, Message: {Message}]", operation.Id, bfe.Message);
                    break;
                case TimeoutException te:
                    options.Logger?.LogWarning(te, "HTTP timeout exception [OperationId: {Id}, Message: {Message}]", operation.Id, te.Message);
                    break;
                // Also catches TaskCanceledException, a subclass, so cancelled requests are logged
                // only at Debug level.
                case OperationCanceledException _:
                    options.Logger?.LogDebug("Request was cancelled [OperationId: {Id}]", operation.Id);
                    break;
                default:
                    // Matched by simple type name, so a class with this name in any namespace is
                    // treated the same, and no reference to its type is needed here.
                    if (exception.GetType().Name == "OAuth2InvalidGrantException")
                    {
                        options.Logger?.LogWarning(exception, "OAuth2 invalid grant exception [OperationId: {Id}, Message: {Message}]",
                            operation.Id, exception.Message);
                        break;
                    }

                    LogExceptionWithInner(exception,
                        (exc, msg, args) => options.Logger?.LogError(exc, msg, args),
                        "Unexpected error during operation [OperationId: {Id}, ExceptionType: {ExceptionType}]", new object[] { operation.Id, exception.GetType().Name });
                    throw new BffClientException(operation.Id, "Operation execution failed", exception);
            }
        }

        /// <summary>
        /// Logs the exception, then follows InnerException links to the end, logging each one with
        /// its own message; an exception with two nested inners produces three log calls.
        /// </summary>
        private static void LogExceptionWithInner(Exception ex, Action<Exception, string, object[]> logAction, string message, object[] args)
        {
            logAction(ex, message, args);
            for (var inner = ex.InnerException; inner != null; inner = inner.InnerException)
            {
                logAction(inner, "Inner exception [Message: {Message}]", new object[] { inner.Message });
            }
        }
    }
}
