/*
 * Fetches a training-load preview for an activity before it is uploaded and reports it through the
 * event aggregator. RunAsync reads the power timeseries and returns without a result when there is
 * none. With fewer than 300 samples it publishes a zero load and sends no request. Otherwise it
 * sends the FTP, the gzipped power samples and the pauses to the client under a timeout, stores
 * the returned load on the activity and publishes the preview on the UI thread. Timeouts and
 * request errors are logged and end the step without a result, while cancellation by the caller
 * propagates.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using SoldeTia.Bff.Client;
using SoldeTia.Bff.Model.Requests;
using Caliburn.Micro;
using Sydenor.Backend.Activity;
using Sydenor.Backend.Activity.Model;
using Sydenor.Backend.Training;

namespace Sydenor.Backend.Activity.Delayed {
	/// <summary>
	/// Carries the preview for one activity, matched by its local id; Preview may be null when the
	/// client returned none.
	/// </summary>
	public class SydenorTrainingLoadReceivedMessage {
		public Guid ActivityLocalId { get; }
		public SoldeTia.Bff.Model.Response.TrainingLoadPreviewContractData Preview { get; }

		public SydenorTrainingLoadReceivedMessage(Guid activityLocalId, SoldeTia.Bff.Model.Response.TrainingLoadPreviewContractData preview) {
			ActivityLocalId = activityLocalId;
			Preview = preview;
		}
	}

	public class TrainingLoadUploadStep : IActivityUploadStep {
		private static readonly NLog.ILogger Log = global::PeldaRia.Logging.SydenorLogger.GetLogger();
		private static readonly TimeSpan DefaultTimeout = TimeSpan.FromSeconds(10);
		public const int MinPowerSamples = 300;

		private readonly IBffUserClient userClient;
		private readonly IEventAggregator messenger;
		private readonly TimeSpan timeout;

		public TrainingLoadUploadStep(IBffUserClient userClient, IEventAggregator messenger, TimeSpan? timeout = null) {
			this.userClient = userClient ?? throw new ArgumentNullException(nameof(userClient));
			this.messenger = messenger ?? throw new ArgumentNullException(nameof(messenger));
			this.timeout = timeout ?? DefaultTimeout;
		}

		public bool ShouldRun(ITrainingActivity activity) {
			return true;
		}

		public async Task RunAsync(ITrainingActivity activity, CancellationToken ct) {
			if (activity is null)
				throw new ArgumentNullException(nameof(activity));

			IReadOnlyList<double> power = activity.Timeseries?.GetValueOrDefault(SydenorAttribute.Power);
			if (power is null) {
				Log.Warn("Activity has no power, uploading it without RTL [LocalId: {LocalId}]", activity.LocalId);
				return;
			}

			if (power.Count < MinPowerSamples) {
				Log.Info("Activity is too short for an RTL preview, uploading it without RTL [LocalId: {LocalId}]", activity.LocalId);
				// Published synchronously on the calling thread, while a fetched preview is queued
				// to the UI thread.
				messenger?.PublishOnCurrentThread(new SydenorTrainingLoadReceivedMessage(activity.LocalId, new SoldeTia.Bff.Model.Response.TrainingLoadPreviewContractData {
					ActivityTrainingLoad = 0
				}));
				return;
			}

			// FTP is rounded to a whole number, so 249.6 becomes 250; Pauses stays null when the
			// activity has no pauses.
			var requestBody = new TrainingLoadPreviewRequestBody {
				Ftp = (int)Math.Round(activity.UserSnapshot.Ftp),
				PowerTimeseries = EncodePower(power),
				Pauses = activity.Pauses?.Select(pause => new TrainingLoadPreviewPause {
					ElapsedTimeSecondsFromStart = pause.StartOffsetElapsedTime,
					ElapsedTimeSeconds = pause.Duration
				}).ToList()
			};

			using var timeoutSource = CancellationTokenSource.CreateLinkedTokenSource(ct);
			// The timeout cancels only this request, and the linked source still follows ct.
			timeoutSource.CancelAfter(timeout);

			SoldeTia.Bff.Model.Response.TrainingLoadPreviewContractData preview;
			try {
				preview = await userClient.GetUserTrainingLoadPreviewAsync(requestBody, timeoutSource.Token);
			}
			catch (OperationCanceledException) when (!ct.IsCancellationRequested) {
				Log.Warn("RTL fetch timed out, uploading the activity without it [LocalId: {LocalId}, Timeout: {Timeout}]", activity.LocalId, timeout);
				return;
			}
			catch (Exception ex) when (ex is not OperationCanceledException) {
				Log.Warn(ex, "RTL fetch failed, uploading the activity without it [LocalId: {LocalId}, Cause: {Message}]", activity.LocalId, ex.Message);
				return;
			}

			// A null preview sets the stored load to null.
			activity.SydenorTrainingLoad = preview?.ActivityTrainingLoad;
			messenger?.BeginPublishOnUIThread(new SydenorTrainingLoadReceivedMessage(activity.LocalId, preview));
		}

		/// <summary>
		/// Writes each sample as an unsigned 16-bit integer through BinaryWriter, gzips the stream
		/// and returns it as Base64. Samples that are zero, negative or NaN become 0, and the
		/// others are rounded, so 187.5 becomes 188.
		/// </summary>
		private static string EncodePower(IReadOnlyList<double> power) {
			using var buffer = new MemoryStream();
			// leaveOpen keeps the buffer readable after the gzip stream is disposed, and the inner
			// using block must end before ToArray so that the compressed data is fully flushed.
			using (var gzip = new GZipStream(buffer, CompressionLevel.Optimal, leaveOpen: true))
			using (var writer = new BinaryWriter(gzip)) {
				foreach (double sample in power)
					writer.Write((ushort)(sample > 0 ? Math.Round(sample) : 0));
			}

			return Convert.ToBase64String(buffer.ToArray());
		}
	}
}
