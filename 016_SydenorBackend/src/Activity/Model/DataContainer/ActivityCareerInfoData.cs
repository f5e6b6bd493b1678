/*
 * Carries career experience, career FTP and an experience checksum as public fields, each named
 * for JSON by an attribute.
 */
namespace Sydenor.Backend.Activity.Model.DataContainer
{
  using Newtonsoft.Json;
  using System.Text.Json.Serialization;

  public class ActivityCareerInfoData
  {
    [JsonPropertyName("experience")]
    public int Experience;

    [JsonPropertyName("careerFtp")]
    public double CareerFtp;

    [JsonPropertyName("experienceChecksum")]
    public uint ExperienceChecksum;
  }
}
