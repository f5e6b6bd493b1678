/*
 * Creates and styles scrollbars with a faint track and a brighter handle, both rounded alike.
 */
using PeldaRia.UI;
using Sydenor.UI.Common.Consts;
using UnityEngine;

namespace Sydenor.UI.Common.Factories
{
    public static class ScrollbarFactory
    {
        public const float ScrollbarThickness = 6;

        public static UIScrollbar Create(Transform parent)
        {
            var scrollbar = UIRect.Create<UIScrollbar>(parent);
            scrollbar.Thickness = ScrollbarThickness;
            SetStyle(scrollbar);
            scrollbar.AddComponent<MouseOverPointer>();
            return scrollbar;
        }

        /// <summary>
        /// Reads the current Thickness, so thickness must be set first; the default 6 gives a
        /// radius of 3 for both track and handle. Null is ignored. Unlike Create, this method adds
        /// no mouse-over pointer.
        /// </summary>
        public static void SetStyle(UIScrollbar scrollbar)
        {
            if (scrollbar == null)
            {
                return;
            }
            
            float radius = scrollbar.Thickness / 2f;

            scrollbar.BackgroundColor = Colors.White5;
            scrollbar.SetCornerRadius(radius);
            scrollbar.Handle.BackgroundColor = Colors.White20;
            scrollbar.Handle.SetCornerRadius(radius);
        }
    }
}
