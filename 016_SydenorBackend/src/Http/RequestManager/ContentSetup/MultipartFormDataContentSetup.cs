using System.Collections.Generic;
using System.Net.Http;
using PeldaRia.Utils;

namespace Sydenor.Backend.Http.RequestManager.ContentSetup
{
    /// <summary>
    /// Content setup for Multipart Form data.
    /// </summary>
    public class MultipartFormDataContentSetup : IApiGatewayOperationContentSetup
    {
        private readonly List<IMultiPartFormAssignable> elements;

        /// <summary>
        /// Constructor for <see cref="MultipartFormDataContentSetup"/>.
        /// </summary>
        /// <param name="elements">Initial parts of the form data.</param>
        public MultipartFormDataContentSetup(List<IMultiPartFormAssignable> elements = null)
        {
            this.elements = elements ?? new List<IMultiPartFormAssignable>();
        }

        /// <summary>
        /// With form data.
        /// </summary>
        /// <param name="element">Data as multipart form data.</param>
        /// <returns>Self</returns>
        public MultipartFormDataContentSetup WithPart(IMultiPartFormAssignable element)
        {
            this.elements.Add(element);
            return this;
        }

        /// <inheritdoc />
        public HttpContent CreateHttpContent()
        {
            // A new MultipartFormDataContent and new part contents are built on every call, so the
            // setup can be used for more than one request.
            var content = new MultipartFormDataContent();
            foreach (IMultiPartFormAssignable element in this.elements)
            {
                // Parts with no file name are added as plain form fields. Parts with a file name
                // are added with a filename in their Content-Disposition.
                if (element.FileName.IsNullOrEmpty())
                {
                    content.Add(element.GetContent(), element.Name);
                }
                else
                {
                    content.Add(element.GetContent(), element.Name, element.FileName);
                }
            }
            return content;
        }
    }
}
