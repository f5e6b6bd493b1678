using System.Collections.Generic;
using UnityEngine;

namespace PeldaRia.UI.PageView
{
    /// <summary>
    /// A view that shows one of its pages at a time, each page filling the view. The first page
    /// added is shown; the next and previous pages stop at the ends. With VisiblePageCount above
    /// one, that many pages from the current one stand side by side, each in an equal share of the
    /// width less PageInsets.
    /// </summary>
    public class UIPageView : UIView
    {
        private readonly List<UIRect> pages = new List<UIRect>();

        public int PageCount => pages.Count;

        /// <summary>
        /// The index of the page shown, or -1 when there are no pages.
        /// </summary>
        public int CurrentPage { get; private set; } = -1;

        public UIRect GetPage(int index) => pages[index];

        public int VisiblePageCount
        {
            get => visiblePageCount;
            set
            {
                visiblePageCount = Mathf.Max(1, value);
                UpdatePages();
            }
        }

        private int visiblePageCount = 1;

        /// <summary>
        /// Space kept free around each page.
        /// </summary>
        public Insets PageInsets { get; set; } = new Insets(0, 0, 0, 0);

        /// <summary>
        /// Whether a swipe stops at once instead of easing out; pages here are not swiped.
        /// </summary>
        public bool IsDampingDisabled { get; set; }

        public void AddPage(UIRect page)
        {
            page.transform.SetParent(transform, false);
            pages.Add(page);
            if (CurrentPage < 0)
                CurrentPage = 0;
            UpdatePages();
        }

        /// <summary>
        /// Destroys the page; the page after it (or the new last one) is shown if it was current.
        /// </summary>
        public void RemovePage(int index)
        {
            var page = pages[index];
            pages.RemoveAt(index);
            Destroy(page.gameObject);
            if (index < CurrentPage || CurrentPage >= pages.Count)
                CurrentPage--;
            if (CurrentPage < 0 && pages.Count > 0)
                CurrentPage = 0;
            UpdatePages();
        }

        public void RemoveAllPages()
        {
            while (pages.Count > 0)
                RemovePage(pages.Count - 1);
        }

        public void ShowPage(int index)
        {
            if (index < 0 || index >= pages.Count)
                return;
            CurrentPage = index;
            UpdatePages();
        }

        public void ShowNextPage() => ShowPage(CurrentPage + 1);

        public void ShowPreviousPage() => ShowPage(CurrentPage - 1);

        private void UpdatePages()
        {
            for (int i = 0; i < pages.Count; i++)
                pages[i].Active = i >= CurrentPage && i < CurrentPage + visiblePageCount;
            NeedsLayoutChildren = true;
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();
            var slotWidth = Width / visiblePageCount;
            for (int i = 0; i < pages.Count; i++)
            {
                var slot = i - Mathf.Max(CurrentPage, 0);
                pages[i].Position = new Vector2(slot * slotWidth + PageInsets.left, PageInsets.top);
                pages[i].Size = new Vector2(slotWidth - PageInsets.leftRight, Height - PageInsets.topBottom);
            }
        }
    }
}
