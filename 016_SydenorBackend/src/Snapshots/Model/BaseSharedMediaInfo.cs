/*
 * Base for shared media payloads holding a content type string and raw bytes; only subclasses can
 * construct it or change its values, and they get JPEG and PNG type constants.
 */
namespace Sydenor.Backend.Snapshots.Model
{
    public class BaseSharedMediaInfo
    {
        protected const string ContentTypeJpeg = "image/jpeg";
        protected const string ContentTypePng = "image/png";

        public string ContentType { get; protected set; }
        public byte[] Data { get; protected set; }

        protected BaseSharedMediaInfo(string contentType, byte[] data)
        {
            ContentType = contentType;
            Data = data;
        }
    }
}
