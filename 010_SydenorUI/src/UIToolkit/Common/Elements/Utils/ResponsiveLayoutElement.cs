/*
 * Restyles itself on each geometry change, based on its horizontal position within its parent.
 */
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Common.Elements.Utils
{
    [UxmlElement("ResponsiveLayoutElement")]
    public partial class ResponsiveLayoutElement : VisualElement
    {
        public ResponsiveLayoutElement() => RegisterCallback<GeometryChangedEvent>(OnGeometryChanged);

        private void OnGeometryChanged(GeometryChangedEvent evt)
        {
            if (!this.IsLayouted()) return;

            // At x 0 it becomes a growing row with no left margin; at any other x, such as 300, a
            // non-growing column with a left margin of 24.
            style.flexDirection = layout.x == 0 ? FlexDirection.Row : FlexDirection.Column;
            style.flexGrow = layout.x == 0 ? 1 : 0;
            style.marginLeft = layout.x == 0 ? 0 : 24;
        }
    }
}
