// Stand-in for UnityEngine.UIElements.VisualElementExtensions (the engine's UI Toolkit): the engine's extension methods on elements: manipulators and conversions between element spaces.
using System;

namespace UnityEngine.UIElements
{
    public static class VisualElementExtensions
    {
        public static void AddManipulator(this VisualElement ele, IManipulator manipulator)
        {
            if (manipulator == null)
                return;
            manipulator.target = ele;
            if (!ele.manipulators.Contains(manipulator))
                ele.manipulators.Add(manipulator);
        }

        public static void RemoveManipulator(this VisualElement ele, IManipulator manipulator)
        {
            if (manipulator == null)
                return;
            manipulator.target = null;
            ele.manipulators.Remove(manipulator);
        }

        public static Vector2 WorldToLocal(this VisualElement ele, Vector2 p)
        {
            if (ele == null)
                throw new ArgumentNullException(nameof(ele));
            return ele.WorldToLocalPoint(p);
        }

        public static Vector2 LocalToWorld(this VisualElement ele, Vector2 p)
        {
            if (ele == null)
                throw new ArgumentNullException(nameof(ele));
            return ele.LocalToWorldPoint(p);
        }

        /// <summary>
        /// Only the corner goes through the element's transform here; width and height are kept as
        /// given. The engine passes the whole rect through the element's world transform, so there
        /// a scaled element also gets a scaled size.
        /// </summary>
        public static Rect WorldToLocal(this VisualElement ele, Rect r)
        {
            var p = ele.WorldToLocal(new Vector2(r.x, r.y));
            return new Rect(p.x, p.y, r.width, r.height);
        }

        /// <summary>
        /// As with WorldToLocal for a rect, the size is kept unchanged here, where the engine would
        /// scale it with the element's transform.
        /// </summary>
        public static Rect LocalToWorld(this VisualElement ele, Rect r)
        {
            var p = ele.LocalToWorld(new Vector2(r.x, r.y));
            return new Rect(p.x, p.y, r.width, r.height);
        }

        public static Vector2 ChangeCoordinatesTo(this VisualElement src, VisualElement dest, Vector2 point) => dest.WorldToLocal(src.LocalToWorld(point));

        public static Rect ChangeCoordinatesTo(this VisualElement src, VisualElement dest, Rect rect) => dest.WorldToLocal(src.LocalToWorld(rect));

        // Places the element over its whole parent (absolute, all four offsets 0).
        public static void StretchToParentSize(this VisualElement elem)
        {
            if (elem == null)
                throw new ArgumentNullException(nameof(elem));
            var style = elem.style;
            style.position = Position.Absolute;
            style.left = 0f;
            style.top = 0f;
            style.right = 0f;
            style.bottom = 0f;
        }
    }
}
