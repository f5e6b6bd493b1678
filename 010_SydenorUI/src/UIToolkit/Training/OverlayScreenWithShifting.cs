namespace Sydenor.UI.UIToolkit.Training
{
    /// <summary>
    /// Base class for screens that handle shifting through overlay
    /// </summary>
    public abstract class OverlayScreenWithShifting : UitkScreen
    {
        public bool ShiftingButtonsEnabled { get; set; }
    }
}
