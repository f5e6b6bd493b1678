/*
 * Carries what a workout collection tile shows: name, slug, type, images, item count, description
 * and context, plus whether the collection is editable and the remote action run when it is
 * pressed.
 */
using System;
using SoldeTia.Bff.Model.Basic;

namespace SoldeTia.Bff.Model.Content.Response.Workout.Collection;

[Serializable]
public class WorkoutCollectionTileViewModelContractData : IContentViewModelContractData
{
  public string Name { get; set; }
  public string Slug { get; set; }
  public string CollectionType { get; set; }
  public bool IsEditable { get; set; }
  public string ImageUrl { get; set; }
  public string IconUrl { get; set; }
  public string LinkUrl { get; set; }
  public int ItemsCount { get; set; }
  public string Description { get; set; }

  public TileContextContractData Context { get; set; }

  /// <summary>
  /// Remote action to open the collection
  /// </summary>
  public RemoteAppActionContractData OnClickAction { get; set; }
}
