/*
 * Translates a fitness machine control point result value into the generic command response code
 * used by the command layer.
 */
using Sydenor.Backend.Device.Commands;

namespace Sydenor.Backend.Device.Ble.Ftms
{
    public static class ControlPointResponseValueExtension
    {
        public static CommandResponseCode ToDeviceCommandResponseCode(
            this ControlPointResponseValue resultCode)
        {
            switch (resultCode)
            {
                case ControlPointResponseValue.Success:
                    return CommandResponseCode.Success;
                case ControlPointResponseValue.NotSupported:
                    return CommandResponseCode.NotSupported;
                case ControlPointResponseValue.InvalidParameter:
                    return CommandResponseCode.InvalidParameter;
                // A failed operation and a refusal of control both map to OperationFailed, so
                // callers cannot tell them apart.
                case ControlPointResponseValue.OperationFailed:
                case ControlPointResponseValue.ControlNotPermitted:
                    return CommandResponseCode.OperationFailed;
                // Any other value maps to UnexpectedResult, including Reserved, which
                // ControlPointValue assigns to result bytes above 5.
                default:
                    return CommandResponseCode.UnexpectedResult;
            }
        }
    }
}
