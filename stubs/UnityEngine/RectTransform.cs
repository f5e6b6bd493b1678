// Stand-in for UnityEngine.RectTransform (the engine): the transform of a UI element, a rectangle
// placed by anchors in its parent's rectangle, a pivot and a size delta. The local position stays
// the Transform's; the anchored position is derived from it, as the engine does, and kept when the
// anchors, pivot or the parent's rectangle change. When the rectangle's size changes, the element's
// behaviours get OnRectTransformDimensionsChange, and so do children stretched with it.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        private Vector2 anchorMinField = new Vector2(0.5f, 0.5f);
        private Vector2 anchorMaxField = new Vector2(0.5f, 0.5f);
        private Vector2 pivotField = new Vector2(0.5f, 0.5f);
        private Vector2 sizeDeltaField = new Vector2(100f, 100f);

        private RectTransform()
        {
        }

        public Vector2 anchorMin
        {
            get => anchorMinField;
            set => Change(() => anchorMinField = value);
        }

        public Vector2 anchorMax
        {
            get => anchorMaxField;
            set => Change(() => anchorMaxField = value);
        }

        public Vector2 pivot
        {
            get => pivotField;
            set => Change(() => pivotField = value);
        }

        public Vector2 sizeDelta
        {
            get => sizeDeltaField;
            set => Change(() => sizeDeltaField = value);
        }

        // The pivot's place relative to the anchors' reference point.
        public Vector2 anchoredPosition
        {
            get
            {
                var reference = AnchorReference();
                var local = localPosition;
                return new Vector2(local.x - reference.x, local.y - reference.y);
            }
            set
            {
                var reference = AnchorReference();
                localPosition = new Vector3(reference.x + value.x, reference.y + value.y, localPosition.z);
            }
        }

        // The rectangle in local space: its size from the anchors and size delta, its origin so
        // that the pivot lies at 0.
        public Rect rect
        {
            get
            {
                var size = Size();
                return new Rect(-pivotField.x * size.x, -pivotField.y * size.y, size.x, size.y);
            }
        }

        // The four corners in world space, clockwise from the lower left.
        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            var r = rect;
            fourCornersArray[0] = TransformPoint(new Vector3(r.x, r.y, 0f));
            fourCornersArray[1] = TransformPoint(new Vector3(r.x, r.y + r.height, 0f));
            fourCornersArray[2] = TransformPoint(new Vector3(r.x + r.width, r.y + r.height, 0f));
            fourCornersArray[3] = TransformPoint(new Vector3(r.x + r.width, r.y, 0f));
        }

        private Vector2 Size()
        {
            var parentSize = ParentSize();
            return new Vector2(
                parentSize.x * (anchorMaxField.x - anchorMinField.x) + sizeDeltaField.x,
                parentSize.y * (anchorMaxField.y - anchorMinField.y) + sizeDeltaField.y);
        }

        private Vector2 ParentSize() => parent is RectTransform p ? p.Size() : Vector2.zero;

        // Where in the parent's local space the anchors put the pivot when the anchored position
        // is zero.
        private Vector2 AnchorReference()
        {
            if (!(parent is RectTransform p))
                return Vector2.zero;
            var parentRect = p.rect;
            float ax = anchorMinField.x + (anchorMaxField.x - anchorMinField.x) * pivotField.x;
            float ay = anchorMinField.y + (anchorMaxField.y - anchorMinField.y) * pivotField.y;
            return new Vector2(parentRect.x + parentRect.width * ax, parentRect.y + parentRect.height * ay);
        }

        // Applies a change to this rectangle, keeping this element's and its children's anchored
        // positions, and tells those whose size changed.
        private void Change(System.Action apply)
        {
            var anchored = anchoredPosition;
            var saved = Capture(this);
            var oldSize = Size();
            apply();
            anchoredPosition = anchored;
            Restore(saved);
            if (Size() != oldSize)
                NotifyDimensionsChanged();
        }

        private sealed class Saved
        {
            public RectTransform Target;
            public Vector2 Anchored;
            public Vector2 Size;
            public List<Saved> Children;
        }

        // The children's anchored positions and sizes, and those of the children of children
        // that stretch with them.
        private static List<Saved> Capture(RectTransform rt)
        {
            var list = new List<Saved>();
            foreach (var child in rt.children.OfType<RectTransform>())
            {
                bool stretches = child.anchorMinField != child.anchorMaxField;
                list.Add(new Saved
                {
                    Target = child,
                    Anchored = child.anchoredPosition,
                    Size = child.Size(),
                    Children = stretches ? Capture(child) : null
                });
            }
            return list;
        }

        private static void Restore(List<Saved> saved)
        {
            foreach (var item in saved)
            {
                if (item.Target.isDestroyed)
                    continue;
                item.Target.anchoredPosition = item.Anchored;
                if (item.Children != null)
                    Restore(item.Children);
                if (item.Target.Size() != item.Size)
                    item.Target.NotifyDimensionsChanged();
            }
        }

        internal void NotifyDimensionsChanged()
        {
            var go = gameObject;
            if (go == null || !go.activeInHierarchy)
                return;
            foreach (var behaviour in go.GetComponents<MonoBehaviour>())
            {
                if (behaviour.awoken && !behaviour.isDestroyed)
                    behaviour.SendEngineMessage("OnRectTransformDimensionsChange");
            }
        }
    }
}
