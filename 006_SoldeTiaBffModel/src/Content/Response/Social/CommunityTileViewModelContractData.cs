/*
 * Carries the display fields of a community tile, like a club tile but with a cover image and
 * without focus, activity or recruiting fields.
 */
using System;

namespace SoldeTia.Bff.Model.Content.Response.Social;

[Serializable]
public class CommunityTileViewModelContractData : IContentViewModelContractData
{
  public string Id { get; set; }
  public string Name { get; set; }
  public string LogoUrl { get; set; }
  public string CoverImageUrl { get; set; }
  public string[] Labels { get; set; }
  public int MembersCount { get; set; }
  public string Country { get; set; }
  public bool Multinational { get; set; }
  public TileContextContractData Context { get; set; }
}
