// Stand-in for the app's servers: the state they keep, in memory, seeded at start from the plain
// JSON files of the data folder (one file per area, e.g. accounts.json; "{CdnUrl}" in a seed file
// stands for the CDN's address). Areas add their part of the state (and of a rider's Account) as a
// part of these classes in their own file and take Gate while they read or change it.
// Here: the accounts and the sign-in tokens. An access token is a JWT signed with a key made at
// start, whose payload carries the user's id in user_id; refresh and custom tokens are random
// strings kept while the server runs.
using System;
using System.Buffers.Text;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using SoldeTia.Bff.Model.Response;

namespace BackendStandIn
{
    public sealed partial class ServerState
    {
        /// <summary>
        /// How long an access token is valid; the app renews it with its refresh token after that.
        /// </summary>
        public static readonly TimeSpan AccessTokenLifetime = TimeSpan.FromHours(1);

        private readonly byte[] signingKey = RandomNumberGenerator.GetBytes(32);
        private readonly Dictionary<string, string> refreshTokens = new Dictionary<string, string>();
        private readonly Dictionary<string, string> customTokens = new Dictionary<string, string>();

        public ServerState(string dataFolder, Uri cdnUrl)
        {
            DataFolder = dataFolder;
            CdnUrl = cdnUrl;
            Accounts = Seed<List<Account>>("accounts.json");
            SeedUsers();
            SeedCatalog();
            SeedContent();
            SeedFeatureFlags();
            SeedCareer();
            SeedAvatars();
            SeedProgress();
            SeedMisc();
            SeedSocial();
            SeedChallenges();
            SeedPlans();
        }

        public string DataFolder { get; }

        /// <summary>
        /// The CDN's address, which the seed files' "{CdnUrl}" stands for.
        /// </summary>
        public Uri CdnUrl { get; }

        /// <summary>
        /// The riders' portal's address (the browser's pages, such as a segment's leaderboard).
        /// </summary>
        public Uri RidersPortalUrl { get; init; }

        /// <summary>
        /// Held while the state is read or changed; requests come in on many threads.
        /// </summary>
        public object Gate { get; } = new object();

        public List<Account> Accounts { get; }

        /// <summary>
        /// A seed file of the data folder, read with the replies' JSON conventions.
        /// </summary>
        public T Seed<T>(string fileName) =>
            JsonSerializer.Deserialize<T>(File.ReadAllText(Path.Combine(DataFolder, fileName)).Replace("{CdnUrl}", CdnUrl.ToString()), Replies.Json);

        public Account AccountByEmail(string email)
        {
            lock (Gate)
                return Accounts.FirstOrDefault(a => string.Equals(a.Email, email?.Trim(), StringComparison.OrdinalIgnoreCase));
        }

        public Account AccountByUid(string uid)
        {
            lock (Gate)
                return Accounts.FirstOrDefault(a => a.Uid == uid);
        }

        /// <summary>
        /// The user whose valid access token the request carries (the Authorization Bearer header, or
        /// the access_token query of a hub's connection); null without one.
        /// </summary>
        public Account SignedIn(HttpContext context)
        {
            string header = context.Request.Headers.Authorization;
            var token = header != null && header.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase)
                ? header.Substring("Bearer ".Length).Trim()
                : context.Request.Query["access_token"].ToString();
            var parts = token.Split('.');
            if (parts.Length != 3 || parts[2] != Sign(parts[0] + "." + parts[1]))
                return null;
            using var payload = JsonDocument.Parse(Base64Url.DecodeFromChars(parts[1]));
            if (payload.RootElement.GetProperty("exp").GetInt64() < DateTimeOffset.UtcNow.ToUnixTimeSeconds())
                return null;
            return AccountByUid(payload.RootElement.GetProperty("user_id").GetString());
        }

        public string IssueAccessToken(Account account)
        {
            var now = DateTimeOffset.UtcNow;
            var header = Encode(new { alg = "HS256", typ = "JWT" });
            var payload = Encode(new
            {
                user_id = account.Uid, email = account.Email,
                iat = now.ToUnixTimeSeconds(), exp = now.Add(AccessTokenLifetime).ToUnixTimeSeconds()
            });
            return header + "." + payload + "." + Sign(header + "." + payload);
        }

        public string IssueRefreshToken(Account account) => Issue(refreshTokens, account);

        /// <summary>
        /// A token that the custom_token grant takes in place of the password (the deep-link sign-in
        /// and the portal's sign-in).
        /// </summary>
        public string IssueCustomToken(Account account) => Issue(customTokens, account);

        public Account ByRefreshToken(string token) => ByToken(refreshTokens, token);

        public Account ByCustomToken(string token) => ByToken(customTokens, token);

        /// <summary>
        /// The account an older install's persistence token belongs to; the token is used up.
        /// </summary>
        public Account RedeemPersistenceToken(string token)
        {
            lock (Gate)
            {
                var account = Accounts.FirstOrDefault(a => a.PersistenceToken != null && a.PersistenceToken == token);
                if (account != null)
                    account.PersistenceToken = null;
                return account;
            }
        }

        private string Issue(Dictionary<string, string> tokens, Account account)
        {
            var token = Base64Url.EncodeToString(RandomNumberGenerator.GetBytes(24));
            lock (Gate)
                tokens[token] = account.Uid;
            return token;
        }

        private Account ByToken(Dictionary<string, string> tokens, string token)
        {
            string uid;
            lock (Gate)
                tokens.TryGetValue(token ?? "", out uid);
            return uid == null ? null : AccountByUid(uid);
        }

        private string Sign(string data) => Base64Url.EncodeToString(HMACSHA256.HashData(signingKey, Encoding.ASCII.GetBytes(data)));

        private static string Encode(object value) => Base64Url.EncodeToString(JsonSerializer.SerializeToUtf8Bytes(value));
    }

    /// <summary>
    /// A rider's account: the password of the e-mail sign-in and the profile (the reply of the
    /// user's profile request). PersistenceToken is an older install's remember-me token, if any.
    /// </summary>
    public sealed partial class Account
    {
        public string Password { get; set; }
        public string PersistenceToken { get; set; }
        public UserDetailContractData Profile { get; set; }

        public string Email => Profile.Email;
        public string Uid => Profile.FirebaseUid;

        /// <summary>
        /// The signed-in rider of a request, bound to a handler's Account parameter (the routes of
        /// ServerHost.SignedInRoutes answer a request without one before the handler runs).
        /// </summary>
        public static ValueTask<Account> BindAsync(HttpContext context) =>
            ValueTask.FromResult(context.RequestServices.GetRequiredService<ServerHost>().State.SignedIn(context));
    }
}
