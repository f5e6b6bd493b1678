/*
 * OAuth2 invalid-grant exception that keeps a code, which also serves as the message when none is
 * given.
 */
using System;

namespace Sydenor.Backend.Auth.OAuth2;

public class OAuth2InvalidGrantException: BackendException
{
    public String Code { get; }

    public OAuth2InvalidGrantException( String code, String? message = null )
        : base(message ?? code)
    {
        Code = code;
    }
}
