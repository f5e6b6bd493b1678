using System;

namespace Sydenor.Backend.Device.Ble.Elite
{
    /// <summary>
    /// Mask of the buttons pressed on an Elite Square bike, as the status characteristic sends it
    /// (bytes 3-6).
    /// </summary>
    [Flags]
    public enum EliteSquareButtons : uint
    {
    }
}
