/*
 * Immutable error payload: the only constructor sets the trace id, code and message, and the
 * getter-only properties cannot change afterwards. It accepts nulls without checks.
 */
namespace SoldeTia.Bff.Model.Response
{
    using System;

    [Serializable]
    public class ErrorTraceResponse
    {
        public ErrorTraceResponse(string traceId, string code, string message)
        {
            this.TraceId = traceId;
            this.Code = code;
            this.Message = message;
        }

        public string TraceId { get; }

        public string Code { get; }

        public string Message { get; }
    }

}
