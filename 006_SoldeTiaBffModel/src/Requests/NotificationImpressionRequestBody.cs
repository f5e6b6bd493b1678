using System;

namespace SoldeTia.Bff.Model.Requests;

[Serializable]
public class NotificationImpressionRequestBody
{
  /// <summary>
  /// Identifier for the notification
  /// </summary>
  public string NotificationId { get; set; }

  /// <summary>
  /// Can either be `seen` or `clicked`
  /// </summary>
  public string Impression { get; set; }
}
