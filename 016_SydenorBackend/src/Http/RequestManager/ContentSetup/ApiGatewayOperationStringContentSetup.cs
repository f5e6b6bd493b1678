using System.Net.Http;
using System.Text;

namespace Sydenor.Backend.Http.RequestManager.ContentSetup
{
	/// <summary>
	/// Content setup for string content.
	/// </summary>
	public class ApiGatewayOperationStringContentSetup : IApiGatewayOperationContentSetup
	{
		private string stringContent;
		private Encoding encoding;
		private string mediaType;

		/// <summary>
		/// Creates instance <see cref="ApiGatewayOperationStringContentSetup"/>
		/// </summary>
		/// <param name="stringContent">Content</param>
		/// <param name="encoding">Encoding of content, default is <seealso cref="System.Text.Encoding.Default"/>.</param>
		/// <param name="mediaType">Media type of content.</param>
		public ApiGatewayOperationStringContentSetup(string stringContent, Encoding encoding, string mediaType)
		{
			this.stringContent = stringContent;
			this.encoding = encoding;
			this.mediaType = mediaType;
		}

		/// <inheritdoc />
		public HttpContent CreateHttpContent()
		{
			// With an explicit encoding, StringContent adds the charset to Content-Type.
			if (this.encoding != null)
			{
				return new StringContent(this.stringContent, this.encoding, this.mediaType);
			}

			// Without an encoding, the body is encoded with Encoding.Default. The Content-Type
			// header is then replaced by a bare media type with no charset parameter.
			return new StringContent(this.stringContent, Encoding.Default, this.mediaType)
			{
				Headers =
				{
					ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue(this.mediaType)
				}
			};
		}
	}
}
