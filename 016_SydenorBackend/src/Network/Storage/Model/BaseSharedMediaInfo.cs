namespace Sydenor.Backend.Network.Storage.Model
{
    /// <summary>
    /// Shared media info
    /// </summary>
    public class BaseSharedMediaInfo
    {
        /// <summary>
        /// JPEG content type
        /// </summary>
        protected const string ContentTypeJpeg = "image/jpeg";

        /// <summary>
        /// PNG content type
        /// </summary>
        protected const string ContentTypePng = "image/png";

        /// <summary>
        /// Type of content
        /// </summary>
        public string ContentType { get; protected set; }

        /// <summary>
        /// Data of content
        /// </summary>
        public byte[] Data { get; protected set; }

        /// <summary>
        /// Protected constructor
        /// </summary>
        /// <param name="contentType">Type of content</param>
        /// <param name="data">Data of content</param>
        protected BaseSharedMediaInfo(string contentType, byte[] data)
        {
            // The type and the bytes are stored as given, with no check or copy.
            ContentType = contentType;
            Data = data;
        }
    }
}
