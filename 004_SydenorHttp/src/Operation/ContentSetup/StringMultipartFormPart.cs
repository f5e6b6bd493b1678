/*
 * Multipart form part whose string is sent as StringContent, which defaults to text/plain with
 * UTF-8 encoding.
 */
using System.Net.Http;

namespace Sydenor.Http.Operation.ContentSetup
{
    public class StringMultiPartFormPart : MultiPartFormDataPart<string>
    {
        public StringMultiPartFormPart(string name, string content, string fileName = null) : base(name, content,
            fileName)
        {
        }

        public override HttpContent GetContent()
        {
            return new StringContent(Content);
        }
    }
}
