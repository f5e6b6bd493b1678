/*
 * Uploads an activity to a signed URL as a gzipped JSON body. The constructor serializes the
 * activity once with the shared JSON options plus the double round-trip converter, keeps the JSON
 * text and sets a one-minute timeout.
 */
using System;
using System.Threading;
using Sydenor.Backend.Activity.Model.Upload;
using Sydenor.Backend.Http.RequestManager;
using Sydenor.PeldaRia.ThirdParty.SystemTextJson;

namespace Sydenor.Backend.Activity.Api {
	public class ActivityBaseSignedUrlUploadOperation : BaseSignedUrlUploadOperation {
		private readonly string activityJson;

		public static readonly TimeSpan UploadTimeout = TimeSpan.FromMinutes(1);

		/// <summary>
		/// Counts characters of the uncompressed JSON, not the bytes sent, and is 0 when the JSON
		/// is null.
		/// </summary>
		public int ActivityJsonLength => activityJson?.Length ?? 0;

		public ActivityBaseSignedUrlUploadOperation(string signedUrl, ActivityUploadData activity, CancellationToken cancellationToken = default(CancellationToken)) : base(signedUrl, cancellationToken) {
			var options = JsonOptionsProvider.GetMutableCopy();
			options.Converters.Add(new DoubleRoundTripConverter());
			activityJson = activity.ToNiceJSON(options);

			SetGzippedJsonBody(activityJson);
			Timeout = UploadTimeout;
		}
	}
}
