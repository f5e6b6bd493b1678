/*
 * Carries the display fields of a club tile: identity, logo, membership size, country, focus and
 * activity bands, recruiting flag, labels, and context such as tags and subtitle.
 */
using System;
using SoldeTia.Bff.Model.Response;

namespace SoldeTia.Bff.Model.Content.Response.Social;

[Serializable]
public class ClubTileViewModelContractData : IContentViewModelContractData
{
  public string Id { get; set; }
  public string Name { get; set; }
  public string LogoUrl { get; set; }
  public int MembersCount { get; set; }
  public string Country { get; set; }
  public bool Multinational { get; set; }
  public GroupFocusType Focus { get; set; }
  public GroupAvgRidingTimeType AvgRidingTime { get; set; }
  public GroupAvgWattsPerKgType AvgWattsPerKg { get; set; }
  public bool IsRecruiting { get; set; }
  public string[] Labels { get; set; }
  public TileContextContractData Context { get; set; }
}
