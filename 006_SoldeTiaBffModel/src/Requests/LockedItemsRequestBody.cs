/*
 * Lists items, each a club challenge item type plus id; Items starts empty rather than null.
 */
using System;
using System.Collections.Generic;
using SoldeTia.Bff.Model.Response;

namespace SoldeTia.Bff.Model.Requests;

[Serializable]
public class LockedItemsRequestBody
{
  public List<LockedItem> Items { get; set; } = new List<LockedItem>();
}

[Serializable]
public class LockedItem
{
  public ClubChallengeItemType ItemType { get; set; }
  public string ItemId { get; set; }
}
