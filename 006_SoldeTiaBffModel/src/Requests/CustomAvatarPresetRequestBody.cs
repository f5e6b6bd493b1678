/*
 * Custom preset request: source preset id, title and avatar parts.
 */
using System.Collections.Generic;

namespace SoldeTia.Bff.Model.Requests;

public class CustomAvatarPresetRequestBody
{
  public string OriginalPresetId { get; set; }

  public string PresetTitle { get; set; }

  public List<AvatarPart> Parts { get; set; }
}
