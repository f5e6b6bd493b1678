/*
 * Desktop sizing of the answer row: 80 high, a 40 by 40 icon and font size 25.
 */
namespace Sydenor.UI.Login.Segmentation
{
    public class AnswerButtonDesktop : AnswerButtonBase
    {
        private const int ViewHeight = 80;

        private const int IconSize = 40;

        protected override int GetFontSize() => 25;

        protected override int GetIconSize() => IconSize;

        protected override int GetViewHeight() => ViewHeight;
    }
}
