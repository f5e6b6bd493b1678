/*
 * Immutable token-and-limit paging request; the token and limit are stored as given, unchecked.
 */
namespace SoldeTia.Bff.Model.Content.LoadMore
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
