/*
 * Builds the HTTP body content for a gateway operation.
 */
using System.Net.Http;

namespace Sydenor.Backend.Http.RequestManager.ContentSetup
{
    public interface IApiGatewayOperationContentSetup
    {
        HttpContent CreateHttpContent();
    }
}
