/*
 * Paging request that continues from a token with a limit; both values are stored unchecked.
 */
namespace Sydenor.Backend.ContentProvider.LoadMore
{
    public class TokenLoadMoreContext : ILoadMoreContext
    {
        public string Token { get; }
        public int Limit { get; }

        public TokenLoadMoreContext(string token, int limit)
        {
            Token = token;
            Limit = limit;
        }
    }
}
