/*
 * Reads sort settings from an address's "sort-settings-sort-key" and "sort-settings-sort-order"
 * parameters. The try results are ignored, and the order text goes through ToSortOrder with
 * defaultOrder, which is descending unless another order is passed.
 */
using System;
using Sydenor.Backend.Sort;

namespace Sydenor.Backend.ContentProvider.Model
{
    public static class AddressableExtension
    {
        public static ValueTuple<string, SortOrder> GetSortSettings(
            this IAddressable address,
            SortOrder defaultOrder = SortOrder.Descending)
        {
            address.TryGetParameter("sort-settings-sort-key", out string sortKey);
            address.TryGetParameter("sort-settings-sort-order", out string sortOrder);
            return new ValueTuple<string, SortOrder>(sortKey, sortOrder.ToSortOrder(defaultOrder));
        }
    }
}
