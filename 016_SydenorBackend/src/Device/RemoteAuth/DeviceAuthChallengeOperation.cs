/*
 * Posts a device's authentication challenge bytes as a protobuf body to the handshake/authenticate
 * endpoint and returns the raw reply bytes. Retries follow the linear-delay policy set in the
 * constructor, and the caller's token can cancel the request.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Sydenor.Http.Operation;
using Sydenor.Http.Operation.ContentSetup;
using Sydenor.Backend.Http.RequestManager;
using Sydenor.Backend.Settings;
using Sydenor.Http;
using Sydenor.Http.Retry;

namespace Sydenor.Backend.Device.RemoteAuth
{
    public class DeviceAuthChallengeOperation : BaseAuthHttpApiOperation<byte[]>
    {
        private const string EndpointPath = "handshake/authenticate";
        private const string ContentType = "application/protobuf";

        public DeviceAuthChallengeOperation(byte[] challengeDataPayload,
                                            CancellationToken ct = default)
            : base(HttpMethod.Post, AppConfig.Services.BffTykApiUrl, EndpointPath,
                  HttpCompletionOption.ResponseContentRead,
                  new RetryHttpRequestAsyncPolicy.Builder().WithLinearDelay(3, 2).Build(),
                  ct)
        {
            // The reply is protobuf bytes, so JSON-style response handling is switched off and
            // ParseResponseAsync reads the body as bytes instead.
            AcceptJsonAsResponse = false;

            // Set accept header
            headersAddActions.Add(headers => headers.Accept.TryParseAdd(ContentType));

            // Set byte array body directly using custom content type
            OperationByteArrayContentSetup contentSetup = new OperationByteArrayContentSetup(challengeDataPayload, ContentType);
            // The payload is sent as-is with the protobuf content type, matching the Accept header
            // set above.
            SetByteArrayBody(contentSetup);
        }

        protected override async Task<byte[]> ParseResponseAsync(HttpResponseMessage response)
        {
            // A missing body becomes an empty array rather than null, and DeviceRemoteAuthManager
            // treats an empty result as nothing to write back.
            return response.Content != null ? await response.Content.ReadAsByteArrayAsync() : Array.Empty<byte>();
        }
    }
}
