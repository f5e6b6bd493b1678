/*
 * A multipart form part holding a string; each GetContent call builds new StringContent with the
 * default encoding and media type.
 */
using System.Net.Http;
using System.Net.Http.Headers;

namespace Sydenor.Backend.Http.RequestManager.ContentSetup {
  public class StringMultiPartFormPart : MultiPartFormDataPart<string> {
    public StringMultiPartFormPart(string name, string content, string fileName = null) : base(name, content, fileName) {
    }

    public override HttpContent GetContent() {
      return new StringContent(Content);
    }
  }
}
