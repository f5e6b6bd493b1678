/*
 * Creates scroll views and styles both of their scrollbars through ScrollbarFactory.
 */
using PeldaRia.UI;
using Sydenor.UI.Common.Consts;
using UnityEngine;

namespace Sydenor.UI.Common.Factories
{
    public static class ScrollViewFactory
    {
        public const float ScrollbarThickness = 6;

        public static UIScrollView Create(Transform parent)
        {
            var scrollView = UIRect.Create<UIScrollView>(parent);
            scrollView.SetScrollbarThickness(ScrollbarThickness);
            SetStyle(scrollView);
            return scrollView;
        }

        /// <summary>
        /// Null is ignored, and a null scrollbar is skipped by ScrollbarFactory's own check. Create
        /// sets the thickness first, so the bars get a radius of half of 6.
        /// </summary>
        public static void SetStyle(UIScrollView scrollView)
        {
            if (scrollView == null)
            {
                return;
            }

            ScrollbarFactory.SetStyle(scrollView.HorizontalScrollBar);
            ScrollbarFactory.SetStyle(scrollView.VerticalScrollBar);
        }
    }
}
