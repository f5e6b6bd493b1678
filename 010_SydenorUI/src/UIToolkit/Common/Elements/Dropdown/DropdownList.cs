/*
 * A popup list of options that places itself beside a target element. The outer element is
 * zero-sized and absolutely positioned, acting as an anchor point. The inner "list" element holds
 * one focusable item per option and is pinned to one of the anchor's edges. The Set*Options
 * methods clear and rebuild the list, while the Add*Option methods append plain, icon or checkbox
 * items whose clicks report their index through OnSelect or OnCheckableToggle and then hide the
 * dropdown when HideOnSelect is set. Every geometry change reruns RefreshPlacement. ReScan builds
 * controller navigation over the parent, linking items vertically and focusing the selected item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Common.Navigation;
using PeldaRia.Utils;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Common.Elements.Dropdown
{
    public class DropdownList : VisualElement, IDropdown
    {
        public static string ClassName = "dropdown-list";
        public static string BackgroundClassName = ClassName + "__background";
        public static string ListItemClassName = ClassName + "__item";
        public static string LabelClassName = ClassName + "__label";
        public static string IconClassName = ClassName + "__icon";
        public static string CheckboxClassName = ClassName + "__checkbox";
        
        public enum Positioning
        {
            Above     = 0,
            Bellow    = 1,
            Right     = 2,
            Left      = 3,
            Auto      = 4
        }
        
        public Positioning PositioningMode { get; set; } = Positioning.Auto;
        public bool HideOnSelect { get; set; } = true;
        public Vector2 PlacementOffset { get; set; } = Vector2.zero;
        /// <summary>
        /// Applied to each item when it is created, so changing it later leaves existing items
        /// unchanged. RefreshPlacement also uses it to estimate list height before layout; for
        /// example, five options at 80 give 400.
        /// </summary>
        public float OptionHeight { get; set; } = 80;

        VisualElement IDropdown.Element => this;
        public Action OnCloseAction { get; set; }
        /// <summary>
        /// Invoked when cancel is pressed in the navigation that ReScan builds.
        /// </summary>
        public Action CloseDropdown { get; set; }
        
        public Action<int> OnSelect { get; set; }
        /// <summary>
        /// Called with an option's index when the option takes the focus.
        /// </summary>
        public Action<int> OnHighlight { get; set; }
        public Action<int, bool> OnCheckableToggle { get; set; }
        
        /// <summary>
        /// Created on the first ReScan and reused afterwards.
        /// </summary>
        public UitkNavigation Navigation { get; private set; } = null;
        public string AnalyticsName { get; }

        private VisualElement list;
        private VisualElement placementTarget;

        public DropdownList(VisualElement target, float width, string analyticsName = null)
        {
            placementTarget = target;
            name = target.name + "Dropdown";
            AnalyticsName = analyticsName;
            // With zero size the element is only a positioning point. The absolutely positioned
            // list extends outward from it, with the given width as its minimum.
            style.width = 0;
            style.height = 0;
            style.position = Position.Absolute;
            style.alignItems = Align.Center;
            list = new VisualElement { name = "list" };
            list.AddToClassList(ClassName);
            list.style.position = Position.Absolute;
            list.style.minWidth = width;
            Add(list);
            
            RegisterCallback<GeometryChangedEvent>(e => RefreshPlacement(), TrickleDown.NoTrickleDown);
        }

        public DropdownList(
            VisualElement target,
            IReadOnlyCollection<string> options,
            int selected,
            float width,
            string analyticsName = null):this(target, width, analyticsName)
        {
            SetTextOptions(options, selected);
        }
        
        public DropdownList(
            VisualElement target,
            IReadOnlyCollection<string> options,
            int selected,
            float width,
            float optionHeight,
            IReadOnlyCollection<string> optionImages = null,
            string analyticsName = null):this(target, width, analyticsName)
        {
            OptionHeight = optionHeight;
            // Icons are used only when optionImages has entries, in which case it needs at least
            // as many entries as options, because ElementAt(i) is called for each one.
            if (optionImages.IsNullOrEmpty())
            {
                SetTextOptions(options, selected);    
            }
            else
            {
                SetTextIconOptions(options, optionImages, selected);
            }
        }

        public void SetTextOptions(IReadOnlyCollection<string> options, int selected)
        {
            // An index outside the option range, such as -1, leaves no item marked selected.
            list.Clear();
            for (int i = 0; i < options.Count; i++)
            {
                AddLabelOption(options.ElementAt(i), i == selected);
            }
        }
        
        public void SetTextIconOptions(IReadOnlyCollection<string> options, IReadOnlyCollection<string> optionImages, int selected, IReadOnlyCollection<Color?> colors = null)
        {
            list.Clear();
            for (int i = 0; i < options.Count; i++)
            {
                var text = options.ElementAt(i);
                var iconPath = optionImages.ElementAt(i);
                bool select = i == selected;
                // When colors is given it needs at least options.Count entries, since ElementAt
                // throws for an index beyond the collection.
                var color = colors?.ElementAt(i);
                AddIconLabelOption(text, iconPath, select, color);
            }
        }
        
        public void SetCheckableOptions(IReadOnlyCollection<string> options, IReadOnlyCollection<bool> states)
        {
            // The list is cleared before the count check, so a mismatch leaves an empty list and
            // then throws.
            list.Clear();
            if (options.Count != states.Count)
                throw new Exception("Options and states count mismatch");
            
            for (int i = 0; i < options.Count; i++)
            {
                AddCheckableOption(options.ElementAt(i), states.ElementAt(i));
            }
        }
        
        public void AddLabelOption(string text, bool selected, Color? color = null)
        {
            var label = new Label(text);
            label.pickingMode = PickingMode.Ignore;
            label.AddToClassList(LabelClassName);
            
            if (color.HasValue)
                label.style.color = new StyleColor(color.Value);

            // The index is the child count before this item is added, which equals the option's
            // position; the third option added reports 2. This holds only while the list contains
            // nothing but items from these methods.
            int index = list.childCount;
            AddOption(selected, item =>
            {
                OnSelect?.Invoke(index);
                OptionClicked();
            }, label);
        }

        public void AddIconLabelOption(string text, string iconPath, bool selected, Color? color = null)
        {
            var label = new Label(text);
            label.pickingMode = PickingMode.Ignore;
            label.AddToClassList(LabelClassName);
            
            var icon = new VisualElement();
            icon.pickingMode = PickingMode.Ignore;
            icon.AddToClassList(IconClassName);
            icon.style.backgroundImage = new StyleBackground(Resources.Load<Sprite>(iconPath));

            if (color.HasValue)
            {
                label.style.color = new StyleColor(color.Value);
                icon.style.unityBackgroundImageTintColor = new StyleColor(color.Value);
            }
            
            int index = list.childCount;
            AddOption(selected, item =>
            {
                OnSelect?.Invoke(index);
                OptionClicked();
            }, icon, label);
        }
        
        public void AddCheckableOption(string text, bool selected)
        {
            var label = new Label(text);
            label.pickingMode = PickingMode.Ignore;
            label.AddToClassList(LabelClassName);
            
            var check = new VisualElement();
            check.pickingMode = PickingMode.Ignore;
            check.AddToClassList(CheckboxClassName);
            if(selected)
                check.AddToClassList("checked");
            
            int index = list.childCount;
            // Checkable items never take the "selected" class. Their state lives in the "checked"
            // class on the check element, and the toggled result is passed with the index. Set
            // HideOnSelect to false to keep the list open while several boxes are toggled.
            AddOption(false, item =>
            {
                bool nowSelected = check.ToggleClass("checked");
                OnCheckableToggle?.Invoke(index, nowSelected);
                OptionClicked();
            }, check, label);
        }

        /// <summary>
        /// Re-setup navigation
        /// </summary>
        public void ReScan()
        {
            // Navigation is rooted at the parent, so the dropdown must already be attached to one.
            // Later calls re-root and clear the existing navigation instead of recreating it, so
            // the cancel handler is registered only once.
            if (Navigation == null)
            {
                Navigation = new UitkNavigation(parent);
                Navigation.OnCancelPressed += () => CloseDropdown?.Invoke();
            }
            else
            {
                Navigation.UpdateScreenRoot(parent);
            }
            
            Navigation.Clear();
            using (var navigation = Navigation.GetSetup())
            {
                SetUpNavigation(navigation);
            }
            Navigation.ScanHierarchy(parent);
            Navigation.FocusDefault();
        }

        private void SetUpNavigation(INavigationSetup navigation)
        {
            // Only the focusable items match here. The labels, icons and checkboxes, and the list
            // itself, are not focusable. Default focus goes to the first item with "selected", or
            // otherwise the first item.
            var items = list.Query()
                .Where(x => x.focusable)
                .ToList();
            var selected = items.FirstOrDefault(x => x.ClassListContains("selected"));
            Navigation.Default = selected ?? items.FirstOrDefault();
            for (int i = 0; i < items.Count; i++)
            {
                // The first item has no up target and the last has no down target, so focus does
                // not wrap.
                items[i].Navigation(navigation).Up(i == 0 ? null : items[i - 1])
                    .Down(i == items.Count - 1 ? null : items[i + 1]);
            }
        }

        private void AddOption(bool selected, Action<VisualElement> onClick, params VisualElement[] children)
        {
            var item = new VisualElement();
            item.AddToClassList(ListItemClassName);
            item.style.height = OptionHeight;
            item.focusable = true;
            if(selected)
                item.AddToClassList("selected");
            
            item.Clicked(() => onClick(item));
            // The same captured index reaches OnHighlight when the item receives focus. Children
            // are added in the order given, so the icon or checkbox comes before the label.
            var index = list.childCount;
            item.RegisterCallback<FocusInEvent>(_ => OnHighlight?.Invoke(index));
            children.ForEach(x => item.Add(x));
            list.Add(item);
        }

        private void OptionClicked()
        {
            // The owning screen hides the dropdown when one is found for this panel; otherwise the
            // element simply removes itself.
            if (HideOnSelect)
            {
                var screen = UitkScreen.GetScreen(panel);
                if (screen != null)
                {
                    screen.HideDropdown();
                }
                else
                {
                    RemoveFromHierarchy();
                }
            }
        }

        public void RefreshPlacement()
        {
            // Placement needs both a target and an attached panel. The target's content rect is
            // converted into the parent's coordinates.
            if(placementTarget == null || panel == null)
                return;
            
            var rect = placementTarget.ChangeCoordinatesTo(parent, placementTarget.contentRect);
            // Before layout, the resolved size is 0, so height is estimated as OptionHeight times
            // the item count and width falls back to the minimum width.
            float height = list.resolvedStyle.height > 0 ? list.resolvedStyle.height : OptionHeight * list.childCount;
            float width = list.resolvedStyle.width > 0 ? list.resolvedStyle.width : list.style.minWidth.value.value;

            var above = rect.yMin;
            var bellow = parent.contentRect.height - rect.yMax;

            var positioning = PositioningMode;
            if (positioning == Positioning.Auto)
            {
                // Auto prefers the side with more vertical room unless neither fits. For example,
                // with target yMin 100, yMax 160, parent height 600 and list height 400, above is
                // 100 and below is 440, giving Bellow. With list height 500 both are too small,
                // and if 700 pixels remain right of a target whose xMax is 300 in a 1000-wide
                // parent, Right is chosen.
                positioning = above < height && bellow < height
                    ? parent.contentRect.width - rect.xMax > width ? Positioning.Right : Positioning.Left
                    : above > bellow
                        ? Positioning.Above
                        : Positioning.Bellow;
            }

            if (positioning is Positioning.Right or Positioning.Left)
            {
                // For side placement the anchor is moved up by half the list height from the
                // target's vertical center, and the list hangs down from it.
                var centerY = rect.yMin + rect.height / 2;
                var halfHeight = height / 2;
                style.top = centerY - halfHeight;

                list.style.top = 0;
                list.style.bottom = StyleKeyword.Null;
            }
            else if (positioning is Positioning.Above or Positioning.Bellow)
            {
                // For above or below, the anchor sits at the target's horizontal center plus the x
                // offset.
                style.left = rect.x + rect.width / 2 + PlacementOffset.x;
            }

            if (positioning == Positioning.Right)
            {
                // The anchor is placed 16 pixels plus the target's right padding beyond the
                // target's edge. The list's left edge is pinned for Right and its right edge for
                // Left, so it extends away from the target.
                style.left = rect.xMax + placementTarget.resolvedStyle.paddingRight + 16;
                
                list.style.left = 0;
            }
            else if (positioning == Positioning.Left)
            {
                style.left = rect.xMin - placementTarget.resolvedStyle.paddingRight - 16;

                list.style.right = 0;
            }
            else if (positioning == Positioning.Bellow)
            {
                // Below, the anchor is at the target's bottom plus the y offset and the list grows
                // downward. Above, the anchor is at the target's top minus the y offset and the
                // list's bottom is pinned, so it grows upward. The opposite edge is reset each
                // time so an earlier placement does not stretch the list.
                style.top = rect.yMax + PlacementOffset.y;
                
                list.style.bottom = StyleKeyword.Null;
                list.style.top = 0;
            }
            else
            {
                style.top = rect.yMin - PlacementOffset.y;
                
                list.style.top = StyleKeyword.Null;
                list.style.bottom = 0;
            }
        }
    }
}
