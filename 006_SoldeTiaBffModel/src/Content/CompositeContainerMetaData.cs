using System;
using System.Collections.Generic;
using SoldeTia.Bff.Model.Basic;
using SoldeTia.Bff.Model.Response;

namespace SoldeTia.Bff.Model.Content;

[Serializable]
public class CompositeContainerMetaData
{
  /// <summary>
  /// Indicates whether the container can hold local client data. Recommendation contracts for example have no need to contain local client data.
  /// </summary>
  public bool CanContainClientLocalData { get; set; }
  /// <summary>
  /// Display texts and background settings for the container.
  /// </summary>
  public string Title { get; set; }
  public string Description { get; set; }
  public PresentationStyle PresentationStyle { get; set; }
  public string BackgroundUrl { get; set; }
  public string FloatingBackgroundUrl { get; set; }
  public bool BlurBackground { get; set; }
  /// <summary>
  /// Nullable; left null when the container has no expiry.
  /// </summary>
  public DateTime? ExpiresAt { get; set; }
  public List<RemoteAppActionContractData> RemoteControls { get; set; }
  /// <summary>
  /// Collection details such as slug, total count and editability.
  /// </summary>
  public CompositeCollectionMetaData CollectionMetaData { get; set; }
  public SortOptionsContractData SortOptions { get; set; }
}

[Serializable]
public class CompositeCollectionMetaData
{
  public string Slug { get; set; }
  /// <summary>
  /// Total items in the collection, which can exceed the loaded children.
  /// </summary>
  public int TotalCount { get; set; }
  public bool IsEditable { get; set; }
  public string ExternalProviderSlug { get; set; }
  public bool IsPlaylist { get; set; }
}
