/*
 * Immutable offset-and-limit paging request; the constructor stores both values without any range
 * check.
 */
namespace SoldeTia.Bff.Model.Content.LoadMore
{
	public class RangeLoadMoreContext : ILoadMoreContext
	{
		public int Offset { get; }

		public int Limit { get; }

		public RangeLoadMoreContext(int offset, int limit)
		{
			Offset = offset;
			Limit = limit;
		}
	}
}
