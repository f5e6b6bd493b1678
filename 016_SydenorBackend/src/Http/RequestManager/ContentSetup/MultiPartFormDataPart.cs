using System.Net.Http;

namespace Sydenor.Backend.Http.RequestManager.ContentSetup
{
    /// <summary>
    /// Base abstract class for implementation of <see cref="IMultiPartFormAssignable"/> interface.
    /// </summary>
    public abstract class MultiPartFormDataPart<TData> : IMultiPartFormAssignable
    {
        /// <inheritdoc />
        public abstract HttpContent GetContent();

        /// <inheritdoc />
        public string Name { get; }

        /// <inheritdoc />
        public string FileName { get; }
        
        /// <summary>
        /// Content object.
        /// </summary>
        protected TData Content { get; }

        /// <summary>
        /// Constructor <see cref="MultiPartFormDataPart{TData}"/>.
        /// </summary>
        /// <param name="name">Name of multipart form data, @see <seealso cref="IMultiPartFormAssignable.Name"/>.</param>
        /// <param name="content">Content for multipart form data.</param>
        /// <param name="fileName">Optional file name of multipart form data, @see <seealso cref="IMultiPartFormAssignable.FileName"/>.</param>
        protected MultiPartFormDataPart(string name, TData content, string fileName = null)
        {
            this.Name = name;
            this.FileName = fileName;
            this.Content = content;
        }
    }
}
