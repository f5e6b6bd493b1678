using System.Net.Http;

namespace Sydenor.Backend.Http.RequestManager.DelegationHandler
{
    /// <summary>
    /// Optional mocked http response generator for simulating requests/responses
    /// while testing or developing apps with local bff.
    /// </summary>
    public interface IMockedResponseGenerator
    {
        /// <summary>
        /// Only when this returns true is GenerateResponse called; otherwise the request is sent as
        /// normal.
        /// </summary>
        bool ShouldMockRequest(HttpRequestMessage request);

        /// <summary>
        /// Generate mocked http response.
        /// </summary>
        /// <remarks> 
        /// <para>Will be called if <see cref="ShouldMockRequest"/> returns true.</para>
        /// <para>
        /// Its up to implementation for returning a valid
        /// http response with status code and content.
        /// Only Get, Post, Put, Delete, Patch requests are supported for mocking.
        /// Null or not supported requests will be ignored and be processed normally.
        /// </para>
        /// </remarks>
        HttpResponseMessage GenerateResponse(HttpRequestMessage request);
    }
}
