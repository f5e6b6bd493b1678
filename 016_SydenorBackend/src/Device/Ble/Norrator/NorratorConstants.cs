/*
 * Holds the fixed-point divisors for the bike-data fields, which match the literals in
 * NorratorBikeData. Also translates device status codes into the command layer's response codes.
 */
using Sydenor.Backend.Device.Commands;

namespace Sydenor.Backend.Device.Ble.Norrator
{
  public static class NorratorConstants
  {
    public const double TiltScale = 100;

    public const double SteerScale = 100;

    public const double SpeedScale = 100;

    public const double CadenceScale = 10;

    /// <summary>
    /// Only Success maps to Success. NotFound and SizeMismatch map to UnexpectedResult.
    /// AccessDenied, PermissionDenied and UnspecifiedError map to OperationFailed. Any value not
    /// listed also maps to UnexpectedResult.
    /// </summary>
    public static CommandResponseCode ToCommandResponseCode(StatusCodeEnum status)
    {
      switch (status)
      {
        case StatusCodeEnum.Success:
          return CommandResponseCode.Success;
        case StatusCodeEnum.NotFound:
          return CommandResponseCode.UnexpectedResult;
        case StatusCodeEnum.AccessDenied:
          return CommandResponseCode.OperationFailed;
        case StatusCodeEnum.SizeMismatch:
          return CommandResponseCode.UnexpectedResult;
        case StatusCodeEnum.PermissionDenied:
          return CommandResponseCode.OperationFailed;
        case StatusCodeEnum.UnspecifiedError:
          return CommandResponseCode.OperationFailed;
        default:
          return CommandResponseCode.UnexpectedResult;
      }
    }
  }
}
