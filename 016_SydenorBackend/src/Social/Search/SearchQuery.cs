using SoldeTia.Bff.Model.Response;

namespace Sydenor.Backend.Social.Search
{
	/// <summary>
	/// Mutable community search parameters; unset values are left null.
	/// </summary>
	public class SearchQuery
	{
		/// <summary>
		/// Display only communities where user is participant. (pass user id)
		/// </summary>
		public string UserIds { get; set; }

		/// <summary>
		/// Find communities with ids.
		/// </summary>
		public string Ids { get; set; }

		/// <summary>
		/// Find communities with one of those labels. e.g. [\"one\", \"two\"]
		/// </summary>
		public string Labels { get; set; }

		/// <summary>
		/// Display only communities where user has specified access level or higher.
		/// </summary>
		public GroupAccessLevel? AccessLevel { get; set; }

		/// <summary>
		/// Freetext search.
		/// </summary>
		public string SearchText { get; set; }

		/// <summary>
		/// Results offset.
		/// </summary>
		public int? Offset { get; set; }

		/// <summary>
		/// Paginationpage Limits the number of records returned for one call.
		/// </summary>
		public int? Limit { get; set; }

		/// <summary>
		/// Properties to sort by.
		/// </summary>
		public string Sort { get; set; }

		/// <summary>
		/// Order of sort.
		/// </summary>
		public string Order { get; set; }
	}
}
