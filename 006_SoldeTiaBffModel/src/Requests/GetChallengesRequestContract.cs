/*
 * Query options for listing challenges: day window, status and completion filters, paging and
 * ordering.
 */
using System;
using System.Collections.Generic;
using SoldeTia.Bff.Model.Response;

namespace SoldeTia.Bff.Model.Requests;

[Serializable]
public class GetChallengesRequestContract
{
  public int? MaxDaysBefore { get; set; }
  public int? MaxDaysAfter { get; set; }
  /// <summary>
  /// Statuses starts as an empty list, and paging starts at offset 0 with 30 items unless set.
  /// </summary>
  public List<ChallengeContractStatus> Statuses { get; set; } = [];
  public bool? IsCompleted { get; set; }
  public bool? IsSigned { get; set; }
  public int? Offset { get; set; } = 0;
  public int? Limit { get; set; } = 30;
  public GetChallengesOrderType? OrderByType { get; set; }
  public GetChallengesOrderDirection? OrderDirection { get; set; }
}
