/*
 * Uploads one shared media item to a signed URL, sending its raw bytes as the request body with
 * the media's own content type; this constructor sets no timeout.
 */
using System.Threading;
using Sydenor.Backend.Http.RequestManager;
using Sydenor.Backend.Network.Storage.Model;
using Sydenor.Http.Operation.ContentSetup;

namespace Sydenor.Backend.Activity.Api {
	public class ActivityMediaBaseSignedUrlUploadOperation : BaseSignedUrlUploadOperation {
		public ActivityMediaBaseSignedUrlUploadOperation(string signedUrl, BaseSharedMediaInfo media, CancellationToken cancellationToken = default(CancellationToken)) : base(signedUrl, cancellationToken) {
			var content = new OperationByteArrayContentSetup(media.Data, media.ContentType);
			SetByteArrayBody(content);
		}
	}
}
