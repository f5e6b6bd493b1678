/*
 * Collects form parts and builds multipart/form-data content from them, in the order they were
 * added.
 */
using System.Collections.Generic;
using System.Net.Http;
using PeldaRia.Utils;

namespace Sydenor.Http.Operation.ContentSetup
{
    public class MultipartFormDataContentSetup : IApiGatewayOperationContentSetup
    {
        private readonly List<IMultiPartFormAssignable> elements;

        public MultipartFormDataContentSetup(List<IMultiPartFormAssignable> elements = null)
        {
            // A list passed in is stored as is, so later changes to it show up in the content
            // built.
            this.elements = elements ?? new List<IMultiPartFormAssignable>();
        }

        /// <summary>
        /// Returns this so parts can be chained.
        /// </summary>
        public MultipartFormDataContentSetup WithPart(IMultiPartFormAssignable element)
        {
            elements.Add(element);
            return this;
        }

        public HttpContent CreateHttpContent()
        {
            var content =
                new MultipartFormDataContent();

            // Each part's GetContent is called on every build, so each request gets its own part
            // contents.
            foreach (var multiPartFormElement in elements)
            {
                // A part with a file name is added with it in its Content-Disposition; otherwise
                // only the field name is sent.
                if (multiPartFormElement.FileName.IsNullOrEmpty())
                {
                    content.Add(multiPartFormElement.GetContent(), multiPartFormElement.Name);
                }
                else
                {
                    content.Add(multiPartFormElement.GetContent(), multiPartFormElement.Name,
                        multiPartFormElement.FileName);
                }
            }

            return content;
        }
    }
}
