using System;
using SoldeTia.Bff.Model.Basic;

namespace SoldeTia.Bff.Model.Content.Response.Route;

[Serializable]
public class RouteCollectionTileViewModelContractData : IContentViewModelContractData
{
  /// <summary>
  /// Name of the collection
  /// </summary>
  public string Name { get; set; }

  /// <summary>
  /// Unique slug id of the collection
  /// </summary>
  public string Slug { get; set; }

  /// <summary>
  /// Type of the collection
  /// </summary>
  public string CollectionType { get; set; }

  /// <summary>
  /// Count of items in the collection
  /// </summary>
  public int ItemsCount { get; set; }

  /// <summary>
  /// Url of the thumbnail
  /// </summary>
  public string Thumbnail { get; set; }

  /// <summary>
  /// Url of the icon
  /// </summary>
  public string IconUrl { get; set; }

  /// <summary>
  /// Description of the collection
  /// </summary>
  public string Description { get; set; }

  /// <summary>
  /// Additional informatino for the tile, e.g. How many routes are new etc.
  /// </summary>
  public TileContextContractData Context { get; set; }

  /// <summary>
  /// Click action when user presses the tile
  /// </summary>
  public RemoteAppActionContractData OnClickAction { get; set; }
}
