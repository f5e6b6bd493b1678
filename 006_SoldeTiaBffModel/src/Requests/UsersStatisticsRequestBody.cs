/*
 * Asks statistics for listed Firebase users over a date range, filtered by activity type.
 */
using System;
using System.Collections.Generic;

namespace SoldeTia.Bff.Model.Requests;

[Serializable]
public class UsersStatisticsRequestBody
{
  public DateTime DateFrom { get; set; }
  public DateTime DateTo { get; set; }
  public List<string> FirebaseUIDs { get; set; }
  public ActivityType ActivityType { get; set; }
}
