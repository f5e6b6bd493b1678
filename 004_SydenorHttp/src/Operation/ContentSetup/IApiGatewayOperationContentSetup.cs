/*
 * Contract that produces the HttpContent body for a request.
 */
using System.Net.Http;

namespace Sydenor.Http.Operation.ContentSetup
{
    public interface IApiGatewayOperationContentSetup
    {
        HttpContent CreateHttpContent();
    }
}
