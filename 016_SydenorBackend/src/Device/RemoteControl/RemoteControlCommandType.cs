/*
 * Remote-control commands numbered implicitly from None = 0. Inserting a member before the alias
 * block shifts every later value. The aliases still track their targets because each is defined by
 * member name.
 */
namespace Sydenor.Backend.Device.RemoteControl
{
    public enum RemoteControlCommandType
    {
        None,

        Increase, // Common
        Decrease, // Common

        // Navigation commands
        NavigateLeft,
        NavigateRight,
        NavigateUp,
        NavigateDown,

        // Zwift
        ButtonY,
        ButtonX,
        ButtonZ,
        ButtonA,
        ButtonB,

        // PlayStation
        ButtonSquare,
        ButtonCircle,

        // Z-11
        LeftTiltForward,
        LeftTiltBackward,
        RightMinus,
        RightPlus,
        LeftFunction,
        RightFunction,

        // Shifting buttons
        ShiftLeftUpper,
        ShiftLeftLower,
        ShiftRightUpper,
        ShiftRightLower,

        // The names the UI's remote-control bindings use for the same commands.
        Unknown = None,
        Plus = Increase,
        Minus = Decrease,
        Left = NavigateLeft,
        Right = NavigateRight,
        Up = NavigateUp,
        Down = NavigateDown,
        Y = ButtonY,
        X = ButtonX,
        Z = ButtonZ,
        A = ButtonA,
        B = ButtonB,
        Square = ButtonSquare,
        Circle = ButtonCircle,
        LTF = LeftTiltForward,
        LTB = LeftTiltBackward,
        RTRD = RightMinus,
        RTIU = RightPlus,
        LFn = LeftFunction,
        RFn = RightFunction,
    }
}
