#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Sydenor.Backend.AnalyticsNew.Common;
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.ContentProvider.Container;
using Sydenor.UI.UIToolkit.Common.Elements.Image;
using Sydenor.UI.UIToolkit.Common.Elements.Tiles;
using Sydenor.UI.UIToolkit.Detail;
using UnityEngine;
using UnityEngine.UIElements;
using UnityEngine.InputSystem;
using Device = UnityEngine.Device;

#endregion

namespace Sydenor.UI.UIToolkit.Common.Elements.Utils {
    public static class VisualElementExtensions {
        public const string RichTextLabelClassName = "rich-text-label";

        /// <summary>
        ///     VisualElement.style.display
        /// </summary>
        /// <param name="value">true => Display.Flex, false => Display.None</param>
        public static void SetDisplay(this VisualElement thiz, bool value = true) {
            thiz.style.display = value ? DisplayStyle.Flex : DisplayStyle.None;
        }

        /// <summary>
        ///     display property
        /// </summary>
        /// <returns>true visible, false hidden</returns>
        public static bool GetDisplay(this VisualElement thiz) {
            // Reads the resolved style, so a display set by a class counts too; before the first
            // layout pass this may not reflect an inline change made this frame.
            return thiz.resolvedStyle.display == DisplayStyle.Flex;
        }

        /// <summary>
        ///     visibility property
        /// </summary>
        /// <param name="value">true visible, false hidden</param>
        public static void SetVisible(this VisualElement thiz, bool value) {
            // StyleKeyword.Null clears the inline value, so the stylesheet visibility applies
            // again instead of forcing Visible.
            thiz.style.visibility = value ? StyleKeyword.Null : Visibility.Hidden;
        }

        public static void TryRemove(this VisualElement thiz, VisualElement child) {
            if (thiz == null) {
                return;
            }

            // Remove throws ArgumentException when child is not a child of this element; that case
            // is treated as already removed.
            try {
                thiz.Remove(child);
            } catch (ArgumentException) {
            }
        }

        /// <summary>
        ///     is visual element displayed in hierarchy (all ancestors are display: flex)
        /// </summary>
        public static bool GetDisplayInHierarchy(this VisualElement me) {
            VisualElement ve = me;

            while (ve != null) {
                if (ve.resolvedStyle.display == DisplayStyle.None) {
                    return false;
                }

                ve = ve.parent;
            }

            return true;
        }

        /// <summary>
        ///     Deactivate picking mode for all descendants, optionally also for the element itself
        /// </summary>
        public static void DeactivateChildrenPicking(this VisualElement thiz, bool deactivatePickingForSelf = false) {
            // Query includes the root element itself, so it is filtered out here and handled only
            // by the flag below.
            thiz
                .Query<VisualElement>()
                .Where(x => x != thiz)
                .ForEach(x => x.pickingMode = PickingMode.Ignore);

            if (deactivatePickingForSelf) {
                thiz.pickingMode = PickingMode.Ignore;
            }
        }

        /// <summary>
        /// Sets only descendants, never the element itself, recursing depth-first through logical
        /// children.
        /// </summary>
        public static void SetPickingModeRecursive(this VisualElement element, PickingMode mode) {
            foreach (VisualElement child in element.Children()) {
                child.pickingMode = mode;
                child.SetPickingModeRecursive(mode);
            }
        }

        /// <summary>
        ///     ToggleClass and return true if added, false if removed
        /// </summary>
        public static bool ToggleClass(this VisualElement thiz, string className) {
            if (thiz.ClassListContains(className)) {
                thiz.RemoveFromClassList(className);
                return false;
            }

            thiz.AddToClassList(className);
            return true;
        }

        public static void AddToClassList(this VisualElement me, params string[] classNames) {
            foreach (string className in classNames) {
                me.AddToClassList(className);
            }
        }

        public static void SetTooltip(this VisualElement me, string tooltip) {
            // Skips the screen refresh when nothing changed, which keeps repeated calls cheap.
            if (me.tooltip == tooltip) {
                return;
            }

            me.tooltip = tooltip;
            UitkScreen.GetScreen(me.panel)?.TooltipRefresh(me);
        }

        public static bool IsDescendantOf(this VisualElement me, VisualElement ancestor) {
            VisualElement ve = me;
            
            while (ve != null) {
                if (ve == ancestor) {
                    return true;
                }

                ve = ve.parent;
            }

            return false;
        }

        public static bool IsApproximately(this Rect me, Rect other) {
            // Tolerance is 2 units on each edge, so (0,0,100,50) and (1.5,0,101,50) count as
            // equal.
            return Mathf.Abs(me.xMin - other.xMin) < 2
                   && Mathf.Abs(me.yMin - other.yMin) < 2
                   && Mathf.Abs(me.width - other.width) < 2
                   && Mathf.Abs(me.height - other.height) < 2;
        }

        /// <summary>
        ///     Move your rect between two parallel but unrelated containers,
        ///     while maintaining its relative position in each container.
        ///     The 'source' and 'target' visual elements don't need to be children of the same container
        /// </summary>
        /// <param name="src">the container that currently contains your element</param>
        /// <param name="dest">the container into which you want to move your element</param>
        /// <param name="rect">your element's layout</param>
        public static Rect ChangeCoordinatesRelatively(this VisualElement src, VisualElement dest, Rect rect) {
            // Without a panel there is no layout to convert from or to, so an empty rect is
            // returned.
            if (src?.panel == null || dest?.panel == null) {
                return Rect.zero;
            }

            // if elements are in the same panel (Screen), we simply change coordinates from one element to the other
            if (src.panel == dest.panel) {
                return src.ChangeCoordinatesTo(dest, rect);
            }

            // if they are in a different panel, we take the visual tree of each panel and scale everything
            VisualElement srcVisualTreeAsset = src.panel.visualTree;
            Rect rectInSrcVisualTreeAsset = src.ChangeCoordinatesTo(srcVisualTreeAsset, rect);

            VisualElement destVisualTreeAsset = dest.panel.visualTree;
            Vector2 srcResolution = new(srcVisualTreeAsset.resolvedStyle.width, srcVisualTreeAsset.resolvedStyle.height);
            Vector2 destResolution = new(destVisualTreeAsset.resolvedStyle.width, destVisualTreeAsset.resolvedStyle.height);
            // Example: x 100 in a 1920-wide root maps to 50 in a 960-wide root; a zero-sized
            // source root divides by zero.
            float x = (rectInSrcVisualTreeAsset.x * destResolution.x) / srcResolution.x;
            float y = (rectInSrcVisualTreeAsset.y * destResolution.y) / srcResolution.y;
            float width = (rectInSrcVisualTreeAsset.width * destResolution.x) / srcResolution.x;
            float height = (rectInSrcVisualTreeAsset.height * destResolution.y) / srcResolution.y;
            Rect rectInDestVisualTreeAsset = new(x, y, width, height);

            return destVisualTreeAsset.ChangeCoordinatesTo(dest, rectInDestVisualTreeAsset);
        }

        public static void ClearExcept(this VisualElement thiz, params VisualElement[] exceptions) {
            // ToList copies the children first so removing them does not change the sequence being
            // enumerated.
            foreach (VisualElement child in thiz.Children().Where(x => !exceptions.Contains(x)).ToList()) {
                thiz.Remove(child);
            }
        }

        public static List<VisualElement> ChildrenList(this VisualElement me) {
            if (me == null) {
                return new List<VisualElement>();
            }

            // Elements without a content container expose their children only through the
            // hierarchy.
            if (me.contentContainer == null) {
                return me.hierarchy.Children().ToList();
            }

            return me.Children().ToList();
        }

        public static bool IsLayouted(this VisualElement me) {
            // Treats an element as laid out once attached and at least one content dimension is
            // positive; NaN means layout has not run.
            return me?.panel != null 
                   && !float.IsNaN(me.contentRect.width)
                   && !float.IsNaN(me.contentRect.height)
                   && (me.contentRect.width > 0 || me.contentRect.height > 0);
        }

        public static bool IsFocused(this VisualElement thiz) {
            return thiz?.panel != null && thiz.focusController.focusedElement == thiz;
        }

        public static bool DisplaysOsk(this TextField thiz) {
            return thiz?.panel != null
                   && thiz.touchScreenKeyboard != null
                   && thiz.touchScreenKeyboard.active;
        }

        public static string PrintPath(this VisualElement thiz) {
            if (thiz == null) {
                return "null";
            }

            string path = thiz.name + "(" + thiz.GetType().Name + ")";

            VisualElement parent = thiz.parent;
            while (parent != null) {
                path = parent.name + "(" + parent.GetType().Name + ")" + "/" + path;

                parent = parent.parent;
            }

            return path;
        }

        /// <summary>
        /// Hacky check if VisualElement is displayed in UI Builder
        /// </summary>
        public static bool IsDisplayedInBuilder(this VisualElement me) {
            return false;
        }

        /// <summary>
        /// Requires template, in some cases does not work
        /// </summary>
        /// <exception cref="ArgumentNullException"></exception>
        /// <exception cref="InvalidOperationException"></exception>
        public static VisualTreeAsset GetTemplate(this VisualElement me) {
            if (me == null) throw new ArgumentNullException(nameof(me));

            return me is TemplateContainer templateContainer 
                ? templateContainer.templateSource 
                : throw new InvalidOperationException("VisualElement is not a template or was not cloned from asset");
        }

        /// <summary>
        /// If not .current null
        /// </summary>
        public static Vector2 GetRootPointerPosition(this IPanel panel) {
            Pointer current = Pointer.current;
            if (current == null) {
                return Vector2.zero;
            }

            Vector2 globalPos = current.position.ReadValue();
            // Input System positions grow upward from the bottom, while the panel expects y
            // growing downward, hence the flip.
            Vector2 screenPos = new(globalPos.x, UnityEngine.Device.Screen.height - globalPos.y);
            return RuntimePanelUtils.ScreenToPanel(panel, screenPos);
        }

        public static Vector2 GetLocalPointerPosition(this VisualElement me) {
            IPanel panel = me.panel;
            // Converts from panel root space into this element's local space; detached elements
            // yield zero.
            return panel == null ? Vector2.zero : panel.visualTree.ChangeCoordinatesTo(me, panel.GetRootPointerPosition());
        }

        public static void SetTextOrHide(this Label me, string text) {
            me.text = text;
            // Null or empty text hides the label so it takes no space.
            me.SetDisplay(!string.IsNullOrEmpty(text));
        }

        #region Q Extensions

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static VisualElement AssertQ(this VisualElement me, string name = null, string className = null) {
            return me.Q(name, className);
        }

        /// <summary>
        /// Returns the first detail container whose address the given one is a sub-address of, or
        /// null when none matches.
        /// </summary>
        public static VisualElement AssertQContainer(this VisualElement me, IAddressable addressToMatch) {
            return me.Query(null, "detail-container-instance")
                .ToList()
                .Select(element => (element.userData as DetailContainerScript, element))
                .Where(pair => pair.Item1 != null)
                .FirstOrDefault(pair => addressToMatch.IsSubAddressOf(pair.Item1.Address, false)).element;
        }

        /// <summary>
        /// Only tiles whose analytics carry an address can match; others are skipped rather than
        /// failing.
        /// </summary>
        public static VisualElement AssertQTile(this VisualElement me, IAddressable addressToMatch) {
            return me.Query(null, "tile-instance").ToList()
                .Select(element => (element.userData as Tile, element))
                .Where(pair => pair.Item1 != null)
                .Select(pair => (pair.Item1.Analytics as AddressableTileAnalyticsData, pair.element))
                .Where(pair => pair.Item1 != null)
                .Select(pair => (pair.Item1.Address, pair.element)) // Address here is a bit of a hack, address should not be part of analytics
                .Where(pair => pair.Item1 != null)
                .FirstOrDefault(pair => addressToMatch.IsSubAddressOf(pair.Item1, false)).element;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static T AssertQ<T>(this VisualElement me, string name = null, string className = null) where T : VisualElement {
            return me.Q<T>(name, className);
        }

        /// <summary>
        /// The engine keeps an element's pseudo states (:hover, :active, ...) internal; this sets or
        /// clears :active through the non-public pseudoStates property, where Active is the first bit.
        /// </summary>
        public static void SetActivePseudoState(this VisualElement me, bool active) {
            if (PseudoStatesProperty == null) {
                return;
            }

            var states = Convert.ToInt32(PseudoStatesProperty.GetValue(me));
            states = active ? states | 1 : states & ~1;
            PseudoStatesProperty.SetValue(me, Enum.ToObject(PseudoStatesProperty.PropertyType, states));
        }

        /// <summary>
        /// The script an element carries in its userData (tiles and chat messages put themselves
        /// there), or null when it carries none of that type.
        /// </summary>
        public static T AttachedScript<T>(this VisualElement me) where T : class {
            return me.userData as T;
        }

        /// <summary>
        /// Fits the background image as the scale mode says: stretched, cropped to cover, or
        /// contained.
        /// </summary>
        public static void SetBackgroundScaleMode(this VisualElement me, ScaleMode scaleMode) {
            me.style.backgroundSize = BackgroundPropertyHelper.ConvertScaleModeToBackgroundSize(scaleMode);
        }

        public static ScaleMode GetBackgroundScaleMode(this VisualElement me) {
            return me.resolvedStyle.backgroundSize.sizeType switch {
                BackgroundSizeType.Cover => ScaleMode.ScaleAndCrop,
                BackgroundSizeType.Contain => ScaleMode.ScaleToFit,
                _ => ScaleMode.StretchToFill
            };
        }

        private static readonly System.Reflection.PropertyInfo PseudoStatesProperty =
            typeof(VisualElement).GetProperty("pseudoStates",
                System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);

        #endregion
    }
}
