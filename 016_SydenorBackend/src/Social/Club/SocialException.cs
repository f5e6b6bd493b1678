using System;
using System.Linq;
using SoldeTia.Bff.Client.Model.Exceptions;
using Sydenor.Backend.Social.Util;

namespace Sydenor.Backend.Social.Club
{
    /// <summary>
    /// A refused club or community operation: the reason the backend gave and the operation that
    /// was refused ("joinGroup", "submitJoinRequest", "acceptInvitation", ...).
    /// </summary>
    public class SocialException : Exception
    {
        public GroupPermissionDenialReason ErrorType { get; }

        public string Operation { get; }

        public SocialException(GroupPermissionDenialReason errorType, string operation, string message, Exception innerException = null)
            : base(message, innerException)
        {
            ErrorType = errorType;
            Operation = operation;
        }

        /// <summary>
        /// The backend's error code in upper snake case ("PENDING_REQUEST_EXISTS") names the reason
        /// (PendingRequestExists); an unknown or missing code gives Unknown.
        /// </summary>
        public static SocialException FromBffException(BffApiErrorException exception, string operation)
        {
            var code = exception?.Error?.Code;
            var errorType = GroupPermissionDenialReason.Unknown;
            if (!string.IsNullOrEmpty(code))
            {
                var name = string.Concat(code.Split(new[] { '_' }, StringSplitOptions.RemoveEmptyEntries)
                    .Select(part => char.ToUpperInvariant(part[0]) + part.Substring(1).ToLowerInvariant()));
                if (!Enum.TryParse(name, out errorType))
                {
                    errorType = GroupPermissionDenialReason.Unknown;
                }
            }

            return new SocialException(errorType, operation, exception?.Error?.Message ?? exception?.Message, exception);
        }
    }
}
