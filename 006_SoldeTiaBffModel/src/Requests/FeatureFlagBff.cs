/*
 * Names a feature flag and its value type, compared by value for set and dictionary use.
 */
using System;

namespace SoldeTia.Bff.Model.Requests;

[Serializable]
public class FeatureFlagBff : IEquatable<FeatureFlagBff>
{
  /// <summary>
  /// Identifier for the flag
  /// </summary>
  public string Flag { get; set; }

  /// <summary>
  /// Type of value expected for the flag
  /// </summary>
  public FeatureFlagType Type { get; set; }

  public bool Equals(FeatureFlagBff other)
  {
    if (other is null)
      return false;

    if (ReferenceEquals(this, other))
      return true;

    return Flag == other.Flag && Type == other.Type;
  }

  public override bool Equals(object obj)
  {
    if (obj is null)
      return false;

    if (ReferenceEquals(this, obj))
      return true;

    // Objects of different runtime types are never equal, even with matching fields.
    if (obj.GetType() != GetType())
      return false;

    return Equals((FeatureFlagBff)obj);
  }

  public override int GetHashCode()
  {
    // A null Flag hashes as 0; the 397 multiplier mixes flag bits before Type is XORed in.
    return ((Flag != null ? Flag.GetHashCode() : 0) * 397) ^ (int)Type;
  }
}
