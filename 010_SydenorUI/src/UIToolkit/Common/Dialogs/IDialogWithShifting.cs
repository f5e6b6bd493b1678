/*
 * A dialog whose shifting buttons can be switched on or off.
 */
namespace Sydenor.UI.UIToolkit.Common.Dialogs
{
    public interface IDialogWithShifting
    {
        public bool ShiftingButtonsEnabled { get; set; }
    }
}
