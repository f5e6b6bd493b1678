using System;

namespace SoldeTia.Bff.Model.Requests;

[Serializable]
public class NotificationsSeenRequestBody
{
  /// <summary>
  /// Notification identifiers that should be marked as seen.
  /// </summary>
  public string[] NotificationIds { get; set; }
}
