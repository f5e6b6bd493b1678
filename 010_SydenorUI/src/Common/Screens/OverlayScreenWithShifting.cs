/*
 * Abstract toolkit screen adding only a settable flag for shifting buttons.
 */
using Sydenor.UI.UIToolkit;

namespace Sydenor.UI.Common.Screens
{
    public abstract class OverlayScreenWithShifting : UitkScreen
    {
        public bool ShiftingButtonsEnabled { get; set; }
    }
}
