/*
 * Backend exception raised with a message for an invalid OAuth2 client.
 */
using System;

namespace Sydenor.Backend.Auth.OAuth2;

public class OAuth2InvalidClientException: BackendException
{
    public OAuth2InvalidClientException( String message ): base(message )
    {
    }
}
