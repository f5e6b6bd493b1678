// Stand-in for the app's servers: sign-in, on the BFF's port. The token endpoint takes the
// password, custom_token and refresh_token grants (a JSON body) and answers with an access token
// (a JWT carrying user_id) and a refresh token; a wrong e-mail or password is a 401 with
// INVALID_LOGIN_CREDENTIALS, the code the login screen shows as its invalid-credentials text.
// Besides: whether an e-mail is free, a custom token for the signed-in user (the portal links),
// and the one-time exchange of an older install's persistence token. Accounts are made only in the
// browser, never by the app.
using System.Collections.Generic;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace BackendStandIn.Areas
{
    public static class Auth
    {
        public static void Map(ServerHost host)
        {
            var state = host.State;
            var bff = host.Routes("BffApiUrl");

            bff.MapPost("/oauth/token", async (HttpContext context) =>
            {
                Dictionary<string, string> request;
                try
                {
                    request = await JsonSerializer.DeserializeAsync<Dictionary<string, string>>(context.Request.Body);
                }
                catch (JsonException e)
                {
                    return Replies.Error(context, StatusCodes.Status400BadRequest, "invalid_request", e.Message);
                }
                string Field(string name) => request.TryGetValue(name, out var value) ? value : null;

                Account account;
                switch (Field("grant_type"))
                {
                    case "password":
                        account = state.AccountByEmail(Field("username"));
                        if (account == null || account.Password != Field("password"))
                            return Replies.Error(context, StatusCodes.Status401Unauthorized, "INVALID_LOGIN_CREDENTIALS",
                                "The e-mail or the password is wrong.");
                        break;
                    case "custom_token":
                        account = state.ByCustomToken(Field("custom_token"));
                        if (account == null)
                            return Replies.Error(context, StatusCodes.Status401Unauthorized, "INVALID_CUSTOM_TOKEN",
                                "The custom token is unknown.");
                        break;
                    case "refresh_token":
                        account = state.ByRefreshToken(Field("refresh_token"));
                        if (account == null)
                            return Replies.Error(context, StatusCodes.Status401Unauthorized, "invalid_grant",
                                "The refresh token is unknown.");
                        return TokenReply(state, account, Field("refresh_token"));
                    default:
                        return Replies.Error(context, StatusCodes.Status400BadRequest, "unsupported_grant_type",
                            $"The grant type '{Field("grant_type")}' is not supported.");
                }
                return TokenReply(state, account, state.IssueRefreshToken(account));
            });

            bff.MapGet("/checks/is-email-available", (string email) =>
                Replies.Ok(new { available = state.AccountByEmail(email) == null }));

            bff.MapGet("/auth/custom-token", (HttpContext context) =>
            {
                var account = state.SignedIn(context);
                return account == null
                    ? Replies.NotSignedIn(context)
                    : Replies.Ok(new { customToken = state.IssueCustomToken(account) });
            });

            bff.MapGet("/auth/restore", (HttpContext context, string token) =>
            {
                var account = state.RedeemPersistenceToken(token);
                return account == null
                    ? Replies.Error(context, StatusCodes.Status404NotFound, "unknown_persistence_token", "The persistence token is unknown.")
                    : Replies.Ok(new { customToken = state.IssueCustomToken(account) });
            });
        }

        private static IResult TokenReply(ServerState state, Account account, string refreshToken) =>
            Replies.Ok(new
            {
                access_token = state.IssueAccessToken(account),
                refresh_token = refreshToken,
                token_type = "Bearer",
                expires_in = (int)ServerState.AccessTokenLifetime.TotalSeconds
            });
    }
}
