using System;
using SoldeTia.Bff.Client.Model.Exceptions;
using Sydenor.Backend.ClubChallenge.Models;

namespace Sydenor.Backend.ClubChallenge {
	/// <summary>
	/// Club Challenge specific exception that wraps BFF exceptions with human-readable error information
	/// </summary>
	public class ClubChallengeException : InvalidOperationException {
		/// <summary>
		/// The type of error that occurred, determined by the BFF error code
		/// </summary>
		public ClubChallengeExceptionReason ErrorType { get; }

		/// <summary>
		/// The original error code from the BFF exception
		/// </summary>
		public string ErrorCode { get; }

		public ClubChallengeException(
			string errorCode,
			string message,
			ClubChallengeExceptionReason errorType,
			Exception innerException = null) : base(message, innerException) {
			ErrorType = errorType;
			ErrorCode = errorCode;
		}

		/// <summary>
		/// The reason is derived from the BFF error code even when that code is null, so the
		/// mapping must accept null.
		/// </summary>
		public static ClubChallengeException FromBffException(BffApiErrorException bffEx, string customMessage = null) {
			var errorCode = bffEx.Error?.Code;
			var errorMessage = bffEx.Error?.Message;
			var errorType = errorCode.ToClubChallengeExceptionReason();
			// Message priority: a caller-supplied message, then the backend message if it is not
			// empty, then a generic fallback. An empty customMessage is still used as given.
			var message = customMessage ?? (!string.IsNullOrEmpty(errorMessage)
				              ? errorMessage
				              : "Club challenge operation failed");

			// The original BFF exception is kept as the inner exception so its details stay
			// available.
			return new ClubChallengeException(errorCode, message, errorType, bffEx);
		}
	}
}
