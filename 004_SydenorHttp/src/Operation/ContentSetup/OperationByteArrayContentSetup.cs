/*
 * Sends a fixed byte array as the request body under the given media type.
 */
using System.Net.Http;
using System.Net.Http.Headers;

namespace Sydenor.Http.Operation.ContentSetup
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
            // The media type is parsed here, not in the constructor, so a null or malformed value
            // only throws when a request is built.
            return new ByteArrayContent(fileData) { Headers = { ContentType = new MediaTypeHeaderValue(mediaType) } };
        }
    }
}
