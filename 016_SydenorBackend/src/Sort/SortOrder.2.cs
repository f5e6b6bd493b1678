/*
 * Sort direction. Ascending is first, so it is the zero default.
 */
namespace Sydenor.Backend.Sort
{
    public enum SortOrder
    {
        Ascending,
        Descending,
    }
}
