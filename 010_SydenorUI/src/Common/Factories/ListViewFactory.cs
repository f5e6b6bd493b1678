/*
 * Builds list views and styles them as scroll views with 6-pixel scrollbars.
 */
using Sydenor.UI.Common.Consts;
using PeldaRia.UI;
using PeldaRia.UI.ListView;
using UnityEngine;

namespace Sydenor.UI.Common.Factories
{
    public static class ListViewFactory
    {
        public static UIListView Create(Transform parent)
        {
            var listView = UIRect.Create<UIListView>(parent);
            SetStyle(listView);
            return listView;
        }

        /// <summary>
        /// Null is ignored. Thickness is set before ScrollViewFactory.SetStyle because the
        /// scrollbar style derives its corner radius from the bar's thickness.
        /// </summary>
        public static void SetStyle(UIListView listView)
        {
            if (listView == null)
            {
                return;
            }

            listView.SetScrollbarThickness(6);
            ScrollViewFactory.SetStyle(listView);
        }
    }
}
