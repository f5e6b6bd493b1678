/*
 * The element a scroller targets, with separate focus and highlight elements.
 */
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Common.Elements.Scrollers
{
    public interface IScrollTargetElement
    {
        VisualElement FocusingElement { get; }
        VisualElement HighlightingElement { get; }
    }
}
