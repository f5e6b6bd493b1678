/*
 * Lists route ids added, removed and in sorted order for a collection.
 */
using System;
using System.Collections.Generic;

namespace SoldeTia.Bff.Model.Requests;

[Serializable]
public class UpdateRouteCollectionRequestBody
{
  public List<string> AddedItems { get; set; }
  public List<string> RemovedItems { get; set; }
  public List<string> SortedItems { get; set; }
}
