/*
 * Picks a highlight container for a navigation node and caches one container per node kind,
 * creating it under the given transform on first request and reusing it afterwards. GetContainer
 * turns the node into a kind key through GetNodeType, and ContainerCreator maps each known key to
 * a factory. The container subclasses then adapt the highlight to the control: they retarget it to
 * a slider handle or a parent control, change its expansion and corner radii, or listen to submit
 * and navigation input while enabled to toggle items or refresh the selection.
 */
using System;
using System.Collections.Generic;
using PeldaRia.UI;
using PeldaRia.UI.Dropdown;
using PeldaRia.UI.ToggleBar;
using Sydenor.UI.Common.Search.FilterPanel;
using UnityEngine;

namespace Sydenor.UI.Common.Navigation
{
    public class UINavigationContainerCache
    {
        private const string DefaultType = "default";
        /// <summary>
        /// Keyed by the resolved kind string, so every node of the same kind shares a single
        /// highlight container.
        /// </summary>
        private readonly Dictionary<string, UINavigationContainer> highlightObjectCache = new();

        public UINavigationContainer GetContainer(Node node, Transform transform)
        {
            var type = GetNodeType(node);
            // GetValueOrDefault yields null for a kind not yet seen, so the first request creates
            // the container. The transform argument only matters then: later calls get the same
            // instance wherever it was first parented.
            var container = highlightObjectCache.GetValueOrDefault(type);
            return container != null ? container : CreateAndAddContainer(transform, type);
        }

        /// <summary>
        /// Tries keys from most to least specific, and a key counts only if ContainerCreator knows
        /// it. A node whose Type is set to a known key wins outright. A UISlider rect with no
        /// usable Type resolves to "UISlider". A rect of class Foo named Bar is tried as "Foo/Bar",
        /// and since no case matches that, it ends as "default".
        /// </summary>
        private static string GetNodeType(Node node)
        {
            var type = node.Type;
            if (type != null && ContainerCreator(type) != null) return type;
            
            // Reached only when Type is null or unknown, and it reads node.Rect without a null
            // check.
            type = node.Rect.GetType().Name;
            if (ContainerCreator(type) != null) return type;
            
            type = $"{type}/{node.Rect.name}";
            if (ContainerCreator(type) != null) return type;

            return DefaultType;
        }

        private UINavigationContainer CreateAndAddContainer(Transform transform, string type)
        {
            var newContainer = ContainerCreator(type)(transform);
            // A new container starts at the origin of its parent.
            newContainer.Position = Vector2.zero;
            // The indexer replaces any existing entry; this only runs when the cached value is
            // missing or compares equal to null.
            highlightObjectCache[type] = newContainer;
            return newContainer;
        }
        
        public void HideCachedContainers()
        {
            // Only deactivates the containers; they stay cached so later GetContainer calls reuse
            // them.
            foreach (var pair in highlightObjectCache) pair.Value.Active = false;
        }

        /// <summary>
        /// Returns null for any unknown key, and GetNodeType relies on that to test whether a key
        /// is supported, so a new container kind needs a case added here. "UISlider" and
        /// "UIBaseSlider" share one factory.
        /// </summary>
        private static Func<Transform, UINavigationContainer> ContainerCreator(string type)
        {
            return type switch
            {
                DefaultType => (transform) => UIRect.Create<UINavigationContainerDefault>(transform),
                "UIDropdown" => (transform) => UIRect.Create<UINavigationContainerDropdown>(transform),
                "UIDropdownItem" => (transform) => UIRect.Create<UINavigationContainerDropdownItem>(transform),
                "UIToggleBar" => (transform) => UIRect.Create<UINavigationContainerToggleBar>(transform),
                "UIToggleBarTextItem" => (transform) => UIRect.Create<UINavigationContainerToggleBarTextItem>(transform),
                "SliderActivable" => (transform) => UIRect.Create<UINavigationContainerActivable>(transform),
                "UISlider" or "UIBaseSlider" => (transform) => UIRect.Create<UINavigationContainerSlider>(transform),
                "RangeSliderInputView" => (transform) => UIRect.Create<UINavigationContainerRangeSliderInputView>(transform),
                _ => null
            };
        }
    }

    public class UINavigationContainerDefault : UINavigationContainer
    {
        private NavigationHighlightView view;
        /// <summary>
        /// How far the highlight view extends beyond the target rect; it is used both for the view
        /// and for growing the corner radius.
        /// </summary>
        protected virtual float Expansion { get; } = 10;

        protected override void Initialize()
        {
            base.Initialize();
            view = Create<NavigationHighlightView>(transform, "view");
            view.Expansion = Expansion;
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();
            view.AlignWithRect(new Rect(0, 0, Width, Height));
        }
        
        protected override Vector4 GetCornerRadius(UIView item = null)
        {
            var cornerRadius = base.GetCornerRadius(item);
            // A zero radius stays zero so square targets keep square highlights. Any other radius
            // grows by Expansion on every corner: a radius of 8 with Expansion 10 becomes 18, so
            // the outline stays parallel to the target's rounded edge.
            if (cornerRadius != Vector4.zero) cornerRadius += Vector4.one * Expansion;
            return cornerRadius;
        }
        
        public override void SetBordersWithRadius(UIView item = null)
        {
            view.SetBordersWithRadius(GetCornerRadius(item));
        }

        public override bool BeforeContainerMove(Navigation.Node node)
        {
            base.BeforeContainerMove(node);
            // Recolors the highlight to the node's base color before each move.
            view.SetColors(node.BaseColor);
            return true;
        }
    }

    public class UINavigationContainerDropdown : UINavigationContainerDefault
    {
        public override void InitSubItems(Node node)
        {
            // The cast assumes the node's rect is a UIDropdown. Each item's toggle is then added
            // to the navigation so the items can be stepped through one by one.
            var dropdown = (UIDropdown)node.Rect;
            for (var i = 0; i < dropdown.ItemCount; i++)
            {
                var navigation = GetNavigation();
                navigation.Add(dropdown.GetItem(i).ToggleComponent, null, false, null, Node.ModePresetLegacy);
            }
        }
    }
    
    public class UINavigationContainerDropdownItem : UINavigationContainerDefault
    {
        /// <summary>
        /// A negative expansion draws the highlight 2 units inside the item's bounds instead of
        /// around it.
        /// </summary>
        protected override float Expansion { get; } = -2;
        
        protected override Vector4 GetCornerRadius(UIView item = null)
        {
            // A fixed radius of 10 on every corner, whatever radius the item itself has.
            return Vector4.one * 10;
        }
    }
    
    public class UINavigationContainerRangeSliderInputView : UINavigationContainerDefault
    {
        public override UIRect TargetUIItem()
        {
            // When the selected rect belongs to a RangeSliderInputView, the whole parent view is
            // highlighted rather than the inner piece.
            var currentItem = GetNavigation().Selected?.Rect;
            if (currentItem != null && currentItem.ParentRect is RangeSliderInputView view)
                return view;
            return currentItem;
        }
    }

    public class UINavigationContainerSlider : UINavigationContainerDefault
    {
        public override UIRect TargetUIItem()
        {
            var currentItem = GetNavigation().Selected?.Rect;
            // A selected slider is highlighted at its handle; anything else is highlighted as
            // itself.
            return currentItem is UIBaseSlider slider ? slider.Handle : currentItem;
        }

        public override Vector2 GetTargetUIPosition(UIRect screen)
        {
            var targetUI = TargetUIItem();
            var currentItem = GetNavigation().Selected?.Rect;
            if (currentItem == null) return base.GetTargetUIPosition(screen);
            var slider = currentItem.GetComponent<UIBaseSlider>();
            if (slider == null) return base.GetTargetUIPosition(screen);

            // Places the highlight at the leading edge of the handle along the slider axis, while
            // the other axis stays at the parent position. For a horizontal slider with handle
            // local x 50, pivot x 0.5 and width 20, the offset is 50 - 0.5*20 = 40 on x and 0 on
            // y.
            targetUI.ParentRect.TryGetPositionInParent(screen, out var parentPosition);
            var localPosition = targetUI.RectTransform.localPosition;

            return slider.Horizontal
                ? parentPosition + new Vector2(localPosition.x - targetUI.RectTransform.pivot.x * targetUI.RectTransform.rect.width, 0)
                : parentPosition + new Vector2(0, localPosition.y - targetUI.RectTransform.pivot.y * targetUI.RectTransform.rect.height);
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            // Subscribed only while enabled, so the highlight follows the handle as navigation
            // input moves it.
            InputController.Instance.NavigationTrigger += OnNavigate;
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            InputController.Instance.NavigationTrigger -= OnNavigate;
        }
        
        private void OnNavigate()
        {
            var navigation = GetNavigation();
            if (navigation != null) navigation.RefreshSelectionContainer();
        }
    }
    
    public class UINavigationContainerActivable : UINavigationContainerDefault
    {
        /// <summary>
        /// False while arrows move focus between controls; true after submit hands the keys to the
        /// slider, which also moves the highlight to the handle.
        /// </summary>
        private bool keysActive;
        private Node currentNode;

        /// <summary>
        /// The cast is valid because OnFocus stores only nodes whose rect is a UIBaseSlider.
        /// </summary>
        private UIBaseSlider CurrentSlider => currentNode == null ? null : (UIBaseSlider)currentNode.Rect;

        protected override void OnEnable()
        {
            base.OnEnable();
            InputController.Instance.Submit += OnSubmit;
            InputController.Instance.NavigationTrigger += OnNavigate;
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            InputController.Instance.Submit -= OnSubmit;
            InputController.Instance.NavigationTrigger -= OnNavigate;
        }
        
        public override UIRect TargetUIItem()
        {
            var currentItem = base.TargetUIItem();
            return keysActive && currentItem is UIBaseSlider slider ? slider.Handle : currentItem;
        }

        public override Vector2 GetTargetUIPosition(UIRect screen)
        {
            if (!keysActive) return base.GetTargetUIPosition(screen);
            
            var targetUI = TargetUIItem();
            var currentItem = GetNavigation().Selected?.Rect;
            if (currentItem == null) return base.GetTargetUIPosition(screen);
            var slider = currentItem.GetComponent<UIBaseSlider>();
            if (slider == null) return base.GetTargetUIPosition(screen);

            targetUI.ParentRect.TryGetPositionInParent(screen, out var parentPosition);
            var localPosition = targetUI.RectTransform.localPosition;

            return slider.Horizontal
                ? parentPosition + new Vector2(localPosition.x - targetUI.RectTransform.pivot.x * targetUI.RectTransform.rect.width, 0)
                : parentPosition + new Vector2(0, localPosition.y - targetUI.RectTransform.pivot.y * targetUI.RectTransform.rect.height);
        }

        public override void OnFocus(Node node)
        {
            base.OnFocus(node);
            if (node.Rect is UIBaseSlider currentSlider)
            {
                // On focus the slider is made non-interactable, so directional input moves focus
                // instead of changing the value until submit switches modes.
                currentSlider.SliderComponent.interactable = false;
                currentNode = node;
            }
            // Every focus starts in navigation mode, even for a node that is not a slider.
            keysActive = false;
        }

        public override void OnDefocus(Node node)
        {
            base.OnDefocus(node);
            // Acts on the last stored slider node, not necessarily the node passed in.
            if (CurrentSlider != null)
            {
                ActiveKeys(false);
                CurrentSlider.SliderComponent.interactable = true;
            }
        }
        
        protected override void Update()
        {
            base.Update();
            
            // If the focused slider's rect is deactivated while focused, its state is restored and
            // the highlight hidden.
            if (currentNode != null && currentNode.Rect != null && !currentNode.Rect.Active)
            {
                OnDefocus(currentNode);
                Active = false;
            }
        }

        private void OnSubmit()
        {
            ActiveKeys(!keysActive);
        }
        
        private void OnNavigate()
        {
            if (!keysActive) return;
            var navigation = GetNavigation();
            if (navigation) navigation.RefreshSelectionContainer();
        }

        /// <summary>
        /// Saved directed navigation config of the current node while in slider mode; null
        /// otherwise.
        /// </summary>
        private DirectedNavigationExt.ConfigTypes configTypesBackup;
        
        private void ActiveKeys(bool active)
        {
            keysActive = active;
            if (CurrentSlider != null)
            {
                if (active)
                {
                    // Entering slider mode saves the node's config and installs an empty one so
                    // directional input no longer leaves the slider; legacy nodes are also
                    // disabled.
                    configTypesBackup = currentNode.DirectedNavigation.Types;
                    if (currentNode.Legacy) currentNode.Enable = false;
                    currentNode.DirectedNavigation.Types = new DirectedNavigationExt.ConfigTypes();
                }
                else
                {
                    // Restores only when a backup exists, so a second ActiveKeys(false) does not
                    // clear the node's config.
                    if (configTypesBackup != null) currentNode.DirectedNavigation.Types = configTypesBackup;
                    configTypesBackup = null;
                }
                // The slider accepts input only while in slider mode.
                CurrentSlider.SliderComponent.interactable = keysActive;
            }
        }
    }
    
    public class UINavigationContainerToggleBar : UINavigationContainerDefault
    {
        protected override void OnEnable()
        {
            base.OnEnable();
            InputController.Instance.Submit += Toggle;
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            InputController.Instance.Submit -= Toggle;
        }

        private void Toggle()
        {
            // The cast assumes the target is a UIToggleBar. Submit selects the next item and wraps
            // around: with 3 items and index 2, 3 > 3 is false, so item 0 is turned on.
            var toggleBar = (UIToggleBar)TargetUIItem();
            var index = toggleBar.SelectedIndex;
            toggleBar.GetItem(toggleBar.ItemCount > index + 1 ? index + 1 : 0).IsOn = true;
        }
    }
    
    public class UINavigationContainerToggleBarTextItem : UINavigationContainerDefault
    {
        public override UIRect TargetUIItem()
        {
            // Highlights the whole parent toggle bar rather than the single item, or returns null
            // when nothing is selected.
            var toggleBarItem = (UIToggleBarItem)GetNavigation().Selected?.Rect;
            return toggleBarItem != null ? toggleBarItem.GetComponentInParent<UIToggleBar>() : null;
        }
        
        public override bool BeforeContainerMove(Navigation.Node node)
        {
            base.BeforeContainerMove(node);
            // Gives the Unity UI selection to the toggle bar's Selectable before the highlight
            // moves.
            TargetUIItem().GetComponent<UnityEngine.UI.Selectable>().Select();
            return true;
        }
        
        protected override Vector4 GetCornerRadius(UIView item = null)
        {
            // Square corners, whatever radius the bar itself has.
            return Vector4.zero;
        }
    }
}
