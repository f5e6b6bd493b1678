/*
 * Keeps scroll positions across a rebuild or relayout of a UI subtree. UpdateScrollViewList
 * collects the scroll views to watch, Save records their non-zero offsets, and Restore reapplies
 * each offset once that view's viewport next gets a non-collapsed geometry. The expected order is
 * update, Save, then Restore after the change. Both Save and Restore first cancel any restore
 * still waiting, so an old offset can't be applied over a newer save. Only views in the same panel
 * as root are considered.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Common.Elements.Scrollers
{
    public class ScrollPositionKeeper
    {
        public const string AnchorToBottomClassName = "scroll-anchor-bottom";
        private const float BottomThreshold = 1f;

        private readonly VisualElement root;
        private readonly List<ScrollView> scrollViews = new List<ScrollView>();
        private readonly Dictionary<ScrollView, Vector2> savedOffsets = new Dictionary<ScrollView, Vector2>();
        private readonly Dictionary<ScrollView, EventCallback<GeometryChangedEvent>> pendingRestores =
            new Dictionary<ScrollView, EventCallback<GeometryChangedEvent>>();

        public ScrollPositionKeeper(VisualElement root)
        {
            this.root = root;
        }

        public void UpdateScrollViewList(List<ScrollView> currentScrollViews)
        {
            // Views no longer in the root's panel are dropped, so views that were removed from the
            // tree are not kept here.
            scrollViews.RemoveAll(scrollView => scrollView.panel != root.panel);

            foreach (var ancestorScrollView in currentScrollViews)
            {
                if (!scrollViews.Contains(ancestorScrollView))
                {
                    scrollViews.Add(ancestorScrollView);
                }
            }
        }

        public void Save()
        {
            // A restore still waiting for layout would otherwise apply an older offset after this
            // save.
            CancelPendingRestores();

            savedOffsets.Clear();
            foreach (var scrollView in scrollViews)
            {
                // Detached views and viewports with no height yet are skipped, because their
                // offsets don't reflect a real layout.
                if (scrollView.panel != root.panel || IsCollapsed(scrollView.contentViewport.layout))
                {
                    continue;
                }

                var offset = scrollView.scrollOffset;
                var scroller = scrollView.verticalScroller;

                // A bottom-anchored view scrolled to within 1 px of its end is saved as
                // float.MaxValue rather than as its exact offset, so the restore aims at the end
                // of the content even if the content grew in between.
                if (scrollView.ClassListContains(AnchorToBottomClassName) && scroller.highValue - scroller.value < BottomThreshold)
                {
                    offset.y = float.MaxValue;
                }

                // Zero offsets are not stored, so those views are left alone on Restore.
                if (offset != Vector2.zero)
                {
                    savedOffsets[scrollView] = offset;
                }
            }
        }

        public void Restore()
        {
            CancelPendingRestores();

            foreach (var (scrollView, offset) in savedOffsets)
            {
                if (scrollView.panel != root.panel)
                {
                    continue;
                }

                // The variable is declared as null first so the lambda can refer to itself when it
                // unregisters.
                EventCallback<GeometryChangedEvent> restore = null;
                restore = evt =>
                {
                    // Geometry events with a collapsed rect are ignored, and the callback stays
                    // registered until a real layout arrives.
                    if (IsCollapsed(evt.newRect)) return;

                    scrollView.contentViewport.UnregisterCallback(restore);
                    pendingRestores.Remove(scrollView);
                    scrollView.scrollOffset = offset;
                };

                pendingRestores[scrollView] = restore;
                scrollView.contentViewport.RegisterCallback(restore);
            }

            // Saved offsets are used once; a second Restore with no Save in between does nothing.
            savedOffsets.Clear();
        }

        private void CancelPendingRestores()
        {
            foreach (var (scrollView, restore) in pendingRestores)
            {
                scrollView.contentViewport.UnregisterCallback(restore);
            }

            pendingRestores.Clear();
        }

        private static bool IsCollapsed(Rect rect)
        {
            // The height is NaN before the first layout pass.
            return float.IsNaN(rect.height) || rect.height <= 0;
        }
    }
}
