/*
 * Carries an untyped payload tagged with its entity and container type.
 */
using System;

namespace SoldeTia.Bff.Model.Content;

[Serializable]
public class ContentContractData
{
  public object Data { get; set; }
  public ContentEntityType EntityType { get; set; }
  public ContentDataContainerType DataContainerType { get; set; }
}
