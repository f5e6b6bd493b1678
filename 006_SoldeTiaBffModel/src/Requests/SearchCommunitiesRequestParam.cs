/*
 * Query options for community search: the club search fields without access level, focus, activity
 * bands and recruiting.
 */
namespace SoldeTia.Bff.Model.Requests;

public class SearchCommunitiesRequestParam
{
	#nullable enable
  public string? UserIds { get; set; }
  #nullable enable
  public string? Ids { get; set; }
  #nullable enable
  public string? Labels { get; set; }
  #nullable enable
  public string? Country { get; set; }
  public bool? Multinational { get; set; }
  #nullable enable
  public string? SearchQuery { get; set; }
  public int? Offset { get; set; }
  public int? Limit { get; set; }
  #nullable enable
  public string? Sort { get; set; }
  #nullable enable
  public string? Order { get; set; }
  /// <summary>
  /// Defaults to false and has no unset state, unlike the nullable filters.
  /// </summary>
  public bool ExcludeUserGroups { get; set; }
}
