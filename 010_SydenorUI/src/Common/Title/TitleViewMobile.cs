/*
 * Mobile title bar that adds nothing to TitleViewBase's behavior.
 */
namespace Sydenor.UI.Common.Title
{
    public class TitleViewMobile : TitleViewBase
    {
    }
}
