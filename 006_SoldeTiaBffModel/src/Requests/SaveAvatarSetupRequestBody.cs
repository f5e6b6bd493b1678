/*
 * Holds a chosen preset id and its avatar parts.
 */
using System.Collections.Generic;

namespace SoldeTia.Bff.Model.Requests;

public class SaveAvatarSetupRequestBody
{
  public string PresetId { get; set; }

  public List<AvatarPart> Parts { get; set; }
}
