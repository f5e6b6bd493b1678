/*
 * Turns a stored string, encoding and media type into request content.
 */
using System.Net.Http;
using System.Net.Http.Headers;
using Sydenor.Http.Model;

namespace Sydenor.Http.Operation.ContentSetup
{
    public class ApiGatewayOperationStringContentSetup : IApiGatewayOperationContentSetup
    {
        private string stringContent;
        private System.Text.Encoding encoding;
        private string mediaType;

        public ApiGatewayOperationStringContentSetup(string stringContent, System.Text.Encoding encoding,
            string mediaType)
        {
            this.stringContent = stringContent;
            this.encoding = encoding;
            this.mediaType = mediaType;
        }

        public HttpContent CreateHttpContent()
        {
            // With a null encoding, StringContent encodes with Encoding.Default and its
            // Content-Type is replaced by the bare media type, so no charset is sent. Otherwise
            // the header reads like "application/json; charset=utf-8".
            return encoding == null
                ? new StringContent(stringContent, System.Text.Encoding.Default, mediaType)
                    { Headers = { ContentType = new MediaTypeHeaderValue(mediaType) } }
                : new StringContent(stringContent, encoding, mediaType);
        }
    }
}
