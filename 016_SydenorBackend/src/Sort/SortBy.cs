/*
 * Picks which availability boundary, start or end, orders a sorted list.
 */
namespace Sydenor.Backend.Sort
{
    public enum SortBy
    {
        AvailableFrom,
        AvailableTo,
    }
}
