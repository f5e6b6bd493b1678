using System.Net.Http;
using System.Threading;
using Sydenor.Backend.Http;
using Sydenor.Backend.Http.RequestManager;
using Sydenor.Http.Operation.ContentSetup;
using Sydenor.Backend.Snapshots.Model;

namespace Sydenor.Backend.Network.Storage.Api
{
    /// <summary>
    /// Sends the media bytes as the raw body, with the media's own content type.
    /// </summary>
    public class ActivityMediaBaseSignedUrlUploadOperation : BaseSignedUrlUploadOperation
    {
        public ActivityMediaBaseSignedUrlUploadOperation(
            string signedUrl,
            BaseSharedMediaInfo media,
            CancellationToken cancellationToken = default) : base(signedUrl, cancellationToken)
        {
            var bodySetup = new OperationByteArrayContentSetup(media.Data, media.ContentType);

            SetByteArrayBody(bodySetup);
        }
    }
}
