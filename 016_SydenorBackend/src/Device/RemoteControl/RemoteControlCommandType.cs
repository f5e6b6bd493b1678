namespace Sydenor.Backend.Device.RemoteControl
{
    public enum RemoteControlCommandType
    {
        None,

        /// <summary>
        /// Groups are positional; members get implicit sequential values, so inserting one shifts
        /// the numbers of all later members.
        /// </summary>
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
    }
}
