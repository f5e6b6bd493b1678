/*
 * BffException that carries a request id string. Every constructor stores the id unchanged and
 * passes any message and inner exception through to the base.
 */
using System;

namespace SoldeTia.Bff.Client.Model.Exceptions
{
    public class BffClientException : BffException
    {
        public BffClientException(string requestId)
        {
            RequestId = requestId;
        }

        public BffClientException(string requestId, string message)
            : base(message)
        {
            RequestId = requestId;
        }

        public BffClientException(string requestId, string message, Exception innerException)
            : base(message, innerException)
        {
            RequestId = requestId;
        }

        public string RequestId { get; }
    }
}
