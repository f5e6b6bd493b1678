/*
 * Exchanges a custom token for an OAuth2Token through the shared /oauth/token POST, using the
 * factory's custom-token body.
 */
using System.Threading;

namespace Sydenor.Backend.Auth.Api
{
    public sealed class ExchangeCustomTokenOperation : BaseTokenOperation
    {
        public ExchangeCustomTokenOperation(string customToken, IOauthTokenOperationDataFactory dataFactory, CancellationToken cancellationToken = default)
            : base(dataFactory.CreateExchangeCustomTokenOperationData(customToken), cancellationToken)
        { }
    }
}
