/*
 * Names the user to poke by Firebase uid.
 */
using System;

namespace SoldeTia.Bff.Model.Requests;

[Serializable]
public class ClubChallengePokeRequestBody
{
  public string TargetFirebaseUid { get; set; }
}
