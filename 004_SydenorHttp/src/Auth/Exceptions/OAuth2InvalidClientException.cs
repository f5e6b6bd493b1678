/*
 * Plain exception that carries only a message and adds no data of its own.
 */
using System;

namespace Sydenor.Http.Auth.Exceptions
{
	public class OAuth2InvalidClientException : Exception
	{
		public OAuth2InvalidClientException(string message)
			: base(message)
		{
		}
	}
}
