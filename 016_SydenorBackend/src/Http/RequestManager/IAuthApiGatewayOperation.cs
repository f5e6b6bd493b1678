/*
 * An API operation that also takes a token container, a language header and an optional time zone
 * offset.
 */
using Sydenor.Backend.Auth;

namespace Sydenor.Backend.Http.RequestManager
{
    public interface IAuthApiGatewayOperation : IHttpApiOperation
    {
        void SetAuthHttpOperation(IOAuthTokenContainer token);
        void SetLangHeader(string lang);
        void SetTimeZoneOffset(int? zone);
    }
}
