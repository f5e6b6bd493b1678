using System.Net.Http;

namespace Sydenor.Backend.Http.RequestManager.ContentSetup
{
    /// <summary>
    /// Implementations are necessary for usage in transfer objects, which then supported by <see cref="MultiPartFormContentApiGatewayOperationContentSetup"/>.
    /// </summary>
    public interface IMultiPartFormAssignable
    {
        /// <summary>
        /// Name is the form field name; FileName is the file name of the part.
        /// </summary>
        public string Name { get; }
        public string FileName { get; }

        HttpContent GetContent();
    }
}
