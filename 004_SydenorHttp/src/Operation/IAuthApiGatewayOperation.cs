/*
 * API operation contract that also accepts a token container, a language header value and an
 * optional time zone offset.
 */
using Sydenor.Http.Auth;
using Sydenor.Http.Core;

namespace Sydenor.Http.Operation
{
    public interface IAuthApiGatewayOperation : IHttpApiOperation
    {
        void SetAuthHttpOperation(IOAuthTokenContainer token);

        void SetLangHeader(string lang);

        void SetTimeZoneOffset(int? zone);
    }
}
