/*
 * Supplies the response handling for CommonClient. DeserializeAsync turns a response body into T
 * with Options.DeserializationFunc, and ValidateAsync turns a non-success status into an
 * exception. For 422 and 500, it tries to read an ErrorTraceResponse and throws
 * BffApiErrorException, whose Error is null if that body could not be deserialized. For other
 * failures, it throws BffApiException, putting the raw body text in the message when there is any.
 */
using SoldeTia.Bff.Client.Common;
using SoldeTia.Bff.Client.Model.Exceptions;
using SoldeTia.Bff.Model.Response;
using System;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace SoldeTia.Bff.Client.Rest
{
    internal class RestClient : CommonClient
    {
        public RestClient(IBffOperationExecutor executor, BffClientOptions options)
            : base(executor, options)
        {
        }

        protected override async Task<T> DeserializeAsync<T>(HttpResponseMessage response, CancellationToken ct)
        {
            var contentStream = await response.Content.ReadAsStreamAsync().ConfigureAwait(false);
            try
            {
                // The cast requires DeserializationFunc to return an object of type T. An object
                // of another type throws InvalidCastException here.
                return (T)Options.DeserializationFunc(contentStream, typeof(T));
            }
            finally
            {
                // The finally block disposes the stream even when deserialization throws.
                contentStream?.Dispose();
            }
        }

        protected override async Task ValidateAsync(HttpResponseMessage response, CancellationToken ct)
        {
            if (response.IsSuccessStatusCode)
            {
                return;
            }

            // Response content could be either ErrorTraceResponse or just a plain HTTP Status
            if (response.StatusCode == (HttpStatusCode)422 || response.StatusCode == HttpStatusCode.InternalServerError)
            {
                var errorResponse = await TryDeserializeAsync<ErrorTraceResponse>(response, ct).ConfigureAwait(false);
                throw new BffApiErrorException(response.StatusCode, errorResponse);
            }

            string errorMessage;
            try
            {
                errorMessage = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            }
            catch (Exception)
            {
                // Failed to read string content, ignore.
                throw new BffApiException(response.StatusCode);
            }

            // A whitespace-only body counts as empty, e.g. a 404 with body "\n" throws with only
            // the status code.
            if (!string.IsNullOrWhiteSpace(errorMessage))
            {
                throw new BffApiException(response.StatusCode, "Response content: " + errorMessage);
            }

            throw new BffApiException(response.StatusCode);
        }

        private async Task<T> TryDeserializeAsync<T>(HttpResponseMessage response, CancellationToken ct)
        {
            try
            {
                return await DeserializeAsync<T>(response, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                // The failure is logged only when a Logger is configured, then swallowed so that
                // ValidateAsync can still throw with the status code.
                Options.Logger?.LogWarning(ex, "Deserialization error: {Cause}", ex.Message);

                // Give some data at least.
                return default;
            }
        }
    }
}
