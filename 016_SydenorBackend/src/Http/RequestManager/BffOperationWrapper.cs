/*
 * Adapts a BFF client operation into an authenticated gateway operation. The constructor tags it
 * with the caller's uid header, and the setters pass language, UTC offset and cancellation to the
 * operation and store a token container. CreateOperation then turns it into a request. Call the
 * setters before CreateOperation, because it reads the token container and the cancellation token
 * at that moment.
 */
using System.Net.Http;
using System.Threading;
using SoldeTia.Bff.Client;
using JetBrains.Annotations;
using Sydenor.Http;
using Sydenor.Http.Auth;
using Sydenor.Http.Operation;
using Sydenor.Http.Retry;

namespace Sydenor.Backend.Http.RequestManager
{
  [UsedImplicitly]
  public class BffOperationWrapper : IAuthApiGatewayOperation
  {
    private readonly IBffOperation operation;

    private IOAuthTokenContainer oAuthTokenContainer;

    public BffOperationWrapper(IBffOperation operation, string firebaseUid)
    {
      this.operation = operation
        .WithFirebaseUidHeader(firebaseUid);

      RetryPolicy = new RetryHttpRequestAsyncPolicy
        .Builder()
        .WithConstDelay(1, 0)
        .Build();
    }

    public IRetryHttpRequestAsyncPolicy RetryPolicy { get; }

    public string GetRequestId()
    {
      return operation.Id;
    }

    public void SetCancellationToken(CancellationToken ct)
    {
      operation.WithCancellationToken(ct);
    }

    public IHttpRequestOperation CreateOperation()
    {
      var op = new HttpRequestOperation(operation.CreateRequest(), HttpCompletionOption.ResponseContentRead,
        operation.CancellationToken);
      // This is null if SetAuthHttpOperation has not been called yet.
      op.TokenContainer = oAuthTokenContainer;

      return op;
    }

    public void SetAuthHttpOperation(IOAuthTokenContainer token)
    {
      oAuthTokenContainer = token;
    }

    public void SetLangHeader(string lang)
    {
      // A null or empty lang leaves the operation untouched.
      if (!string.IsNullOrEmpty(lang))
      {
        operation.WithLangHeader(lang);
      }
    }

    /// <summary>
    /// A null zone is skipped, but an offset of 0 is still passed on.
    /// </summary>
    public void SetTimeZoneOffset(int? zone)
    {
      if (zone.HasValue)
        operation.WithUtcOffsetHoursHeader(zone);
    }
  }
}
