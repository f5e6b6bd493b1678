/*
 * Narrows the set of selectables that directed navigation searches to those nested under a chosen
 * transform. GetAllSelectables either returns an explicit list from the config, or fills the
 * shared selectable buffer with every selectable. When the config names a RectTransform, or Screen
 * is set, it then keeps only the selectables that IsInParent finds under that root. Types reads
 * and writes the navigation type of all four directions at once.
 */
using System.Linq;
using IEVO.UI.uGUIDirectedNavigation;
using PeldaRia.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Sydenor.UI.Common.Navigation
{
    public class DirectedNavigationExt : DirectedNavigation
    {
        /// <summary>
        /// Fallback root for filtering, used only when the config is not a RectTransform type with
        /// a transform assigned.
        /// </summary>
        public Transform Screen { get; set; }

        /// <summary>
        /// The walk starts at the selectable's parent, so a selectable sitting on the root itself
        /// does not count; only strict descendants return true, and a null selectable or root
        /// returns false.
        /// </summary>
        private static bool IsInParent(Selectable sel, Transform parent)
        {
            if (sel == null || parent == null)
            {
                return false;
            }

            var current = sel.transform.parent;
            while (current != null)
            {
                if (current == parent)
                {
                    return true;
                }

                current = current.parent;
            }

            return false;
        }

        protected override Selectable[] GetAllSelectables(Config config)
        {
            // An explicit list is returned as is, with the count set to its full length, and no
            // filtering by Screen applies.
            if (config.Type == DirectedNavigationType.Value.SelectableList)
            {
                var list = config.SelectableList.SelectableList;
                s_SelectableBufferCount = list.Length;
                return list;
            }

            // Grows the buffer when it has fewer slots than there are selectables. The filter
            // below can replace it with a smaller array, so a later call may reallocate here
            // again.
            if (s_SelectableBuffer.Length < Selectable.allSelectableCount)
            {
                s_SelectableBuffer = new Selectable[Selectable.allSelectableCount];
            }
            if (Screen == null && (config.Type != DirectedNavigationType.Value.RectTransform || config.RectTransform.RectTransform == null))
            {
                s_SelectableBufferCount = Selectable.AllSelectablesNoAlloc(s_SelectableBuffer);
            }
            else
            {
                s_SelectableBufferCount = Selectable.AllSelectablesNoAlloc(s_SelectableBuffer);

                // A RectTransform config with a transform takes precedence over Screen.
                var parent = config.Type == DirectedNavigationType.Value.RectTransform && config.RectTransform.RectTransform != null
                    ? config.RectTransform.RectTransform.transform
                    : Screen;
                // The filter builds a new, compacted array from the filled entries, so the count is
                // its length.
                s_SelectableBuffer = s_SelectableBuffer.Take(s_SelectableBufferCount).Where(sel => IsInParent(sel, parent)).ToArray();
                s_SelectableBufferCount = s_SelectableBuffer.Length;
            }
            return s_SelectableBuffer;
        }

        /// <summary>
        /// The getter builds a new snapshot on every read, so changing its fields does nothing
        /// until the object is assigned back through the setter.
        /// </summary>
        public ConfigTypes Types
        {
            get => new ConfigTypes
            {
                Left = ConfigLeft.Type,
                Right = ConfigRight.Type,
                Up = ConfigUp.Type,
                Down = ConfigDown.Type
            };
            set
            {
                ConfigLeft.Type = value.Left;
                ConfigRight.Type = value.Right;
                ConfigUp.Type = value.Up;
                ConfigDown.Type = value.Down;
            }
        }

        public class ConfigTypes
        {
            public DirectedNavigationType.Value Left;
            public DirectedNavigationType.Value Right;
            public DirectedNavigationType.Value Up;
            public DirectedNavigationType.Value Down;
        }
    }
}
