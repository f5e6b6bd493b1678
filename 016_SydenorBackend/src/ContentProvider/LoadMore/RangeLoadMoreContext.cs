/*
 * Paging request given as an offset and a limit; both values are stored as given, without range
 * checks.
 */
namespace Sydenor.Backend.ContentProvider.LoadMore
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
