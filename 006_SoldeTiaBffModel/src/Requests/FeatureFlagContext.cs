/*
 * Kind, key and string attributes sent as context for feature flag evaluation.
 */
using System;
using System.Collections.Generic;

namespace SoldeTia.Bff.Model.Requests;

[Serializable]
public class FeatureFlagContext
{
	#nullable enable
  public string? Kind { get; set; }
  #nullable enable
  public string? Key { get; set; }
  public Dictionary<string, string> Attributes { get; set; }
}
