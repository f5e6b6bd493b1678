/*
 * Exposes only a read-only Limit for loading more content.
 */
namespace SoldeTia.Bff.Model.Content.LoadMore
{
    public interface ILoadMoreContext
    {
        int Limit { get; }
    }
}
