/*
 * Wraps a partial user detail update; every field is nullable or a reference, so unset ones stay
 * null.
 */
using System;
using SoldeTia.Bff.Model.Basic;
using SoldeTia.Bff.Model.Response;

namespace SoldeTia.Bff.Model.Requests;

[Serializable]
public class UpdateUserDetailRequestBody
{
  public UserDetailUpdateContractData UserDetail { get; set; }
}

[Serializable]
public class UserDetailUpdateContractData
{
  public double? Ftp { get; set; }
  public double? Weight { get; set; }
  public UserGender? Gender { get; set; }
  public string Language { get; set; }
  public UnitSystemType? UnitSystem { get; set; }
}
