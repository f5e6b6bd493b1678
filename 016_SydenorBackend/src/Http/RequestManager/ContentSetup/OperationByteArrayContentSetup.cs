/*
 * Supplies request content from a byte array and media type given at construction. Each
 * CreateHttpContent call wraps the same array in new ByteArrayContent with that Content-Type, and
 * an invalid media type throws only at that point.
 */
using System.Net.Http;
using System.Net.Http.Headers;

namespace Sydenor.Backend.Http.RequestManager.ContentSetup
{
    public class OperationByteArrayContentSetup : IApiGatewayOperationContentSetup
    {
        private readonly byte[] fileData;
        private readonly string mediaType;

        public OperationByteArrayContentSetup(byte[] fileData, string mediaType)
        {
            this.fileData = fileData;
            this.mediaType = mediaType;
        }

        public HttpContent CreateHttpContent()
        {
            return new ByteArrayContent(fileData)
            {
                Headers =
                {
                    ContentType = new MediaTypeHeaderValue(mediaType)
                }
            };
        }
    }
}
