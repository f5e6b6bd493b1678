/*
 * Defines the list sort directions and sort fields and converts each to and from the short strings
 * used as query parameters. Parsing falls back to a default the caller passes in for any string it
 * does not recognise.
 */
using JetBrains.Annotations;

namespace Sydenor.Backend.Sort
{
    /// <summary>
    /// The app may support multiple orders of lists.
    /// </summary>
    public enum SortOrder
    {
        /// <summary>
        /// Smallest values come first.
        /// </summary>
        [PublicAPI]
        Ascending,

        /// <summary>
        /// Biggest values come first.
        /// </summary>
        [PublicAPI]
        Descending,
    }

    public static class SortOrderExtensions
    {
    	public static string ToQueryParam(this SortOrder sortOrder)
    	{
    		// An enum value outside the two named members, such as a cast integer, is written as
    		// "desc".
    		return sortOrder switch
    		{
    			SortOrder.Ascending => "asc",
    			SortOrder.Descending => "desc",
    			_ => "desc"
    		};
    	}

    	/// <summary>
    	/// Matching is exact and case-sensitive, so "ASC", null or an empty string all give
    	/// defOrder.
    	/// </summary>
    	public static SortOrder ToSortOrder(this string sortOrder, SortOrder defOrder)
    	{
    		return sortOrder switch
    		{
    			"asc" => SortOrder.Ascending,
    			"desc" => SortOrder.Descending,
    			_ => defOrder
    		};
    	}
    }

    public enum SortBy
    {
	    AvailableFrom,
	    AvailableTo
    }

    public static class SortByExtensions
    {
		public static string ToQueryParam(this SortBy sortBy)
		{
			return sortBy switch
			{
				SortBy.AvailableFrom => "availableFrom",
				SortBy.AvailableTo => "availableTo",
				_ => "sortByAvailableFrom"
			};
		}

		/// <summary>
		/// As with ToSortOrder, any other string, null included, returns defOrder.
		/// </summary>
		public static SortBy ToSortBy(this string sortBy, SortBy defOrder)
		{
			return sortBy switch
			{
				"availableFrom" => SortBy.AvailableFrom,
				"availableTo" => SortBy.AvailableTo,
				_ => defOrder
			};
		}
	}
}
