/*
 * Keeps named request queues, each with its own HttpClient and concurrency limit, and routes
 * operations to them by QueueId. The constructor fills two separate maps: plain queues and a
 * smaller set of auth queues. Before an auth operation is queued, it receives a token container,
 * the user cancellation token, the language and the local UTC offset. If no auth queue matches, it
 * falls back to the plain queue with the same id. Plain operations receive only the general
 * operation token.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using JetBrains.Annotations;
using NLog;
using Sydenor.Backend.Auth.AuthService;
using Sydenor.Backend.Common.Cancellation;
using Sydenor.Backend.Logging.Metrics;
using Sydenor.Backend.Settings;
using Sydenor.Backend.Translation;
using Sydenor.Backend.Utils;
using PeldaRia.Logging;

namespace Sydenor.Backend.Http.RequestManager {

	[UsedImplicitly]
	public class HttpRequestManager : EventAggregatorSubscriber, IHttpRequestManager, SoldeTia.Bff.Client.IBffOperationExecutor {

		private static readonly ILogger Log = SydenorLogger.GetLogger();

		/// <summary>
		/// One entry per QueueId, and each entry owns a separate HttpClient.
		/// </summary>
		private readonly Dictionary<QueueId, HttpRequestQueue> queues;
		/// <summary>
		/// Holds only Main, ServiceRequests and Activities. Auth operations for any other id fall
		/// back to queues.
		/// </summary>
		private readonly Dictionary<QueueId, HttpRequestQueue> authQueues;

		private readonly IOAuthTokenProvider oAuthTokenProvider;
		private readonly ICancellationTokenProvider cancellationTokenProvider;
		private readonly IMetricManager metricManager;

		public HttpRequestManager(
				IHttpClientFactory factory,
				IOAuthTokenProvider oAuthTokenProvider,
				ICancellationTokenProvider cancellationTokenProvider,
				IMetricManager metricManager,
				IAppSettingsManager appSettingsManager = null
			) {
			queues = new Dictionary<QueueId, HttpRequestQueue>();
			authQueues = new Dictionary<QueueId, HttpRequestQueue>();

			this.oAuthTokenProvider = oAuthTokenProvider;
			this.cancellationTokenProvider = cancellationTokenProvider;
			this.metricManager = metricManager;

			// Main is effectively unlimited, Videos allows two requests at once, and
			// NetworkChecking runs one at a time.
			AddQueue( QueueId.Main, int.MaxValue, factory.CreateWithUA() );
			AddQueue( QueueId.Videos, 2, factory.CreateWithUA() );
			AddQueue( QueueId.Models, 10, factory.CreateWithUA() );
			AddQueue( QueueId.Panoramas, 10, factory.CreateWithUA() );
			AddQueue( QueueId.ServiceRequests, 5, factory.CreateWithUA() );
			AddQueue( QueueId.NetworkChecking, 1, factory.CreateWithUA() );
			AddQueue( QueueId.Activities, 5, factory.CreateWithUA() );
			
			AddAuthQueue( QueueId.Main, int.MaxValue, factory.CreateWithUA() );
			AddAuthQueue( QueueId.ServiceRequests, 5, factory.CreateWithUA() );
			AddAuthQueue( QueueId.Activities, 5, factory.CreateWithUA() );
			

			// Settings load during construction only when a settings manager is supplied.
			if ( appSettingsManager != null ) {
				appSettingsManager.Load();
			}
		}

		/// <summary>
		/// The token container and the operation share the same user token. AddOperationInternal
		/// then offers the general operation token as well. If the operation keeps only the first
		/// token, as BaseHttpApiOperation does, the user token set here stays in effect.
		/// </summary>
		public async Task<HttpResponseMessage> AddOperation( IAuthApiGatewayOperation operation, QueueId queueId ) {
			var cancellationToken = cancellationTokenProvider.GetUserOperationToken();

			operation.SetAuthHttpOperation( oAuthTokenProvider.GetTokenContainer( cancellationToken ) );
			operation.SetCancellationToken( cancellationToken );
			operation.SetLangHeader( I18n.Instance.Lang );
			// Only whole hours are sent, because TimeSpan.Hours truncates. An offset of +05:30
			// gives 5, and -03:30 gives -3.
			operation.SetTimeZoneOffset( TimeZoneInfo.Local.GetUtcOffset( DateTimeUtils.Now ).Hours );

			var queue = GetAuthQueue( queueId );
			// A null queue makes AddOperationInternal fall back to GetQueue. GetQueue throws
			// ArgumentException if the plain queue is missing as well.
			if ( queue == null ) {
				Log.Warn( "Operation {Id} is auth type and it should be added to auth queue", operation.GetRequestId() );
			}
			return await AddOperationInternal( operation, queueId, queue );
		}
		
		
		/// <summary>
		/// The BFF operation is wrapped with the Firebase user id and sent through the auth path on
		/// the ServiceRequests queue.
		/// </summary>
		public Task<HttpResponseMessage> ExecuteBffOperationAsync( SoldeTia.Bff.Client.IBffOperation operation ) {
			return AddOperation( new BffOperationWrapper( operation, oAuthTokenProvider.FirebaseUid ), QueueId.ServiceRequests );
		}

		public virtual Task<HttpResponseMessage> AddOperation( IHttpApiOperation operation, QueueId queueId )
			=> AddOperationInternal( operation, queueId );

		private Task<HttpResponseMessage> AddOperationInternal( IHttpApiOperation operation, QueueId queueId, HttpRequestQueue queue = null ) {
			operation.SetCancellationToken( cancellationTokenProvider.GetOperationToken() );

			return ( queue ?? GetQueue( queueId ) ).AddOperation( operation );
		}

		/// <summary>
		/// Raw request operations bypass token and cancellation setup. GetQueue throws for an
		/// unknown id.
		/// </summary>
		public Task<HttpResponseMessage> AddOperation( IHttpRequestOperation operation, QueueId queueId ) => GetQueue( queueId ).AddOperation( operation );

		/// <summary>
		/// Adding the same id twice throws, so each id gets exactly one queue.
		/// </summary>
		private void AddQueue( QueueId queueId, int concurrentRequestLimit, HttpClient client ) {
			if ( queues.ContainsKey( queueId ) ) {
				throw new ArgumentException( $"Download queue {queueId} has already been added.", nameof( queueId ) );
			}

			queues.Add( queueId, new HttpRequestQueue( queueId, concurrentRequestLimit, client, metricManager ) );
		}
		
		private void AddAuthQueue( QueueId queueId, int concurrentRequestLimit, HttpClient client ) {
			if ( authQueues.ContainsKey( queueId ) ) {
				throw new ArgumentException( $"Download queue {queueId} has already been added.", nameof( queueId ) );
			}

			authQueues.Add( queueId, new HttpRequestQueue( queueId, concurrentRequestLimit, client, metricManager ) );
		}

		private HttpRequestQueue GetQueue( QueueId queueId ) {
			if ( !queues.ContainsKey( queueId ) ) {
				throw new ArgumentException( $"Queue {queueId} not found.", nameof( queueId ) );
			}

			return queues[queueId];
		}
		
		
		/// <summary>
		/// Returns null for an unknown id, unlike GetQueue, so the caller can fall back to a plain
		/// queue.
		/// </summary>
		private HttpRequestQueue GetAuthQueue( QueueId queueId ) => authQueues.GetValueOrDefault( queueId );
	}
}
