/*
 * Mobile sizing of the answer row: 60 high, a 30 by 30 icon and font size 19.
 */
namespace Sydenor.UI.Login.Segmentation
{
    public class AnswerButtonMobile : AnswerButtonBase
    {
        private const int ViewHeight = 60;

        private const int IconSize = 30;

        protected override int GetFontSize() => 19;

        protected override int GetIconSize() => IconSize;

        protected override int GetViewHeight() => ViewHeight;
    }
}
