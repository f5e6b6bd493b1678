/*
 * Adds an address and recommendation metadata to a content payload so it can sit among containers.
 */
using System;

namespace SoldeTia.Bff.Model.Content;

[Serializable]
public class ContentDataContainerContractData : ContentContractData, IContentContainerContractData
{
  public ContentAddress Address { get; set; }

  public DataContainerMetaData MetaData { get; set; }
}

public class DataContainerMetaData
{
  public string RecommendationId { get; set; }
}
