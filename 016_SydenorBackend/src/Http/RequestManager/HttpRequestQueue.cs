/*
 * Limits how many HTTP operations run at once against one shared HttpClient. Each caller wraps its
 * operation in a handle, enqueues it and awaits the handle's event. Under a lock, Check moves
 * handles into the running list and signals them while slots remain. A finished or failed handle
 * leaves the list and Check runs again to release the next waiter. A metric scope records the
 * queue wait, the response or the exception.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using NLog;
using Sydenor.Backend.Logging.Metrics;
using Sydenor.Backend.Settings;
using PeldaRia.Logging;
using PeldaRia.Utils.Threading;

namespace Sydenor.Backend.Http.RequestManager
{
  public class HttpRequestQueue
  {
    private static readonly ILogger Log = SydenorLogger.GetLogger();
	/// <summary>
	/// Debug tracing needs both the logger's debug level and the request-manager debug flag. Both
	/// are read again on each access.
	/// </summary>
	private static bool Debug => Log.IsDebugEnabled && AppConfig.DebugLog.DebugWebRequestManagerOperations;

	/// <summary>
	/// Waiting handles in arrival order. runningRequests also serves as the lock that makes the
	/// slot test and the start of a handle one step.
	/// </summary>
	private readonly ConcurrentQueue<RequestOperationHandle> queue = new();
    private readonly List<RequestOperationHandle> runningRequests = new();

	private readonly IMetricManager metricManager;

	public HttpRequestQueue(QueueId queueId, int concurrentRequestLimit, HttpClient client, IMetricManager metricManager)
    {
      QueueId = queueId;
      this.ConcurrentRequestLimit = concurrentRequestLimit;
      HttpClient = client;
	  this.metricManager = metricManager;
	}

    public QueueId QueueId { get; }

    public int ConcurrentRequestLimit { get; }

    public HttpClient HttpClient { get; }

    public async Task<HttpResponseMessage> AddOperation(IHttpApiOperation operation)
    {
		// Each retry attempt builds a fresh request operation and passes through the queue again,
		// so every attempt waits for its own slot.
		if (operation.RetryPolicy.IsNeed)
		{
			return await operation.RetryPolicy.SendRequest(async token =>
			{
				var op = operation.CreateOperation();
				return await this.AddOperation(op);
			}, default);
		}

		return await this.AddOperation(operation.CreateOperation());
    }

    public async Task<HttpResponseMessage> AddOperation(IHttpRequestOperation operation)
    {
	  using var httpDurationScope = metricManager.CreateHttpDurationMetricScope(Log.ForInfoEvent().Message("Operation {RequestId} has been done", operation.GetRequestId()), nameof(AddOperation));
      var operationHandle = new RequestOperationHandle(operation);
      try
      {
        this.CheckedOperationCancelled(operation);
        if (Debug) 
          Log.Debug("HTTP request debug - ENQUEUED [Request: {RequestId}, queue: {QueueId}]", operation.GetRequestId(), this.QueueId);
        this.Enqueue(operationHandle);
        // Resumes when Check grants a slot or when the cancellation token fires, because the
        // handle's token callback also sets this event.
        await operationHandle.DequeueEvent.WaitAsync().ConfigureAwait(false);
		httpDurationScope.WithRequestQueueFinished(this.QueueId.ToString());
		// Needed after waking, because cancellation may have set the event instead of Check.
		// Throwing here stops a cancelled caller from sending.
		this.CheckedOperationCancelled(operation);
        if (Debug) 
          Log.Debug("HTTP request debug - STARTED [Request: {RequestId}, queue: {QueueId}]", operation.GetRequestId(), this.QueueId);
        HttpResponseMessage response = await operation.SendAsync(this.HttpClient).ConfigureAwait(false);
        if (Debug)
          Log.Debug("HTTP request debug - OPERATION FINISHED [Request: {RequestId}, queue: {QueueId}]", operation.GetRequestId(), this.QueueId);
		httpDurationScope.WithResponse(response);
		this.CheckedOperationCancelled(operation);
        this.RemoveAndCheck(operationHandle);
        return response;
      }
      catch (Exception ex)
      {
        // Runs on every failure, even when the handle never started; List.Remove on an absent
        // handle just returns false. Check still runs, so queued handles are not left waiting.
        this.RemoveAndCheck(operationHandle);
		httpDurationScope.WithException(ex);
		throw;
      }
    }

    private void RemoveAndCheck(RequestOperationHandle operation)
    {
      lock (this.runningRequests)
        this.runningRequests.Remove(operation);
      if (Debug)
        Log.Debug("HTTP request debug - REQUEST FINISHED QUEUE REMOVAL [Request: {RequestId}, queue: {QueueId}]", operation.Operation is IHttpRequestOperation httpRequestOperation ? httpRequestOperation.GetRequestId() : "unknown", this.QueueId);
      this.Check();
    }

    private void Enqueue(RequestOperationHandle operation)
    {
      this.queue.Enqueue(operation);
      this.Check();
    }

    private void Check()
    {
      lock (this.runningRequests)
      {
        // A cancelled handle that gets dequeued here is dropped without taking a slot, and the next
        // queued handle is tried instead. Its caller has already been released by the token callback.
        RequestOperationHandle operation;
        do
        {
          // Stops when all slots are taken or the queue is empty. For example, with limit 2 and
          // two requests running, a third handle stays queued until one of them finishes.
          if (this.runningRequests.Count >= this.ConcurrentRequestLimit || !this.queue.TryDequeue(out operation))
            return;
        }
        while (operation.Operation.IsCancelled);
        this.runningRequests.Add(operation);
        operation.DequeueEvent.Set();
      }
    }

    private void CheckedOperationCancelled(IRequestOperation operation)
    {
      if (!operation.IsCancelled)
        return;
      if (Debug) 
        Log.Debug("HTTP request debug - OPERATION CANCELLED [Request: {RequestId}, queue: {QueueId}]", operation is IHttpRequestOperation httpRequestOperation? httpRequestOperation.GetRequestId() : "unknown", this.QueueId);
      throw new OperationCanceledException(operation.CancellationToken);
    }

    private class RequestOperationHandle
    {
      public RequestOperationHandle(IRequestOperation operation)
      {
        this.Operation = operation;
        this.DequeueEvent = new AsyncManualResetEvent(false);
        operation.CancellationToken.Register(new Action(this.DequeueEvent.Set));
      }

      public AsyncManualResetEvent DequeueEvent { get; }

      public IRequestOperation Operation { get; }
    }
  }
}
