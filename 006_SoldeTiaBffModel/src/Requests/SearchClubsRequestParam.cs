/*
 * Query options for club search: id, label, country and text filters, paging and sort, access
 * level, and arrays of focus, riding time and watts per kilo bands.
 */
using SoldeTia.Bff.Model.Response;

namespace SoldeTia.Bff.Model.Requests;

public class SearchClubsRequestParam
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
  public GroupAccessLevel? AccessLevel { get; set; }
  #nullable enable
  public string? SearchQuery { get; set; }
  public int? Offset { get; set; }
  public int? Limit { get; set; }
  #nullable enable
  public string? Sort { get; set; }
  #nullable enable
  public string? Order { get; set; }
  /// <summary>
  /// Plain bools default to false and cannot be left unset, unlike the nullable filters above.
  /// </summary>
  public bool ExcludeUserGroups { get; set; }
  public GroupFocusType[]? FocusTypes { get; set; }
  public GroupAvgRidingTimeType[]? AvgRidingTimeTypes { get; set; }
  public GroupAvgWattsPerKgType[]? AvgWattsPerKgTypes { get; set; }
  public bool IsRecruiting { get; set; }
}
