/*
 * Exception that keeps an error code; when no message is given, the code is also used as the
 * message text.
 */
using System;

namespace Sydenor.Http.Auth.Exceptions
{
	public class OAuth2InvalidGrantException : Exception
	{
		public string Code { get; }

		public OAuth2InvalidGrantException(string code, string message = null)
		    : base(message is null ? code : message)
		{
			Code = code;
		}
	}
}
