/*
 * Describes a container that nests other containers under one address, with its layout type,
 * metadata, and flags for faults, preloading and loading more.
 */
using System;
using System.Collections.Generic;
using SoldeTia.Bff.Model.Response;

namespace SoldeTia.Bff.Model.Content;

[Serializable]
public class ContentCompositeContainerContractData : IContentContainerContractData
{
  public ContentAddress Address { get; set; }

  public ContentCompositeContainerType CompositeContainerType { get; set; }

  /// <summary>
  /// Children may be composites or data containers, since both implement the shared interface.
  /// </summary>
  public IReadOnlyList<IContentContainerContractData> Containers { get; set; }

  public CompositeContainerMetaData MetaData { get; set; }

  public bool IsFaulted { get; set; }

  public Exception FaultException { get; set; }

  public bool Preload { get; set; }
  
  public bool CanLoadMore { get; set; }
}
