/*
 * Abstract side panel that stacks filter sections vertically inside a scroll view. It supplies
 * show and clear button handling. Subclasses add sections through AddSection or
 * CreateSliderSection and override the slider and tag hooks. Layout stacks the sections in the
 * order they were added and sets the scroll content height from them. UpdateNavigation links the
 * close button, every navigable section and the bottom buttons into one vertical loop.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.Navigation;
using Sydenor.UI.Common.Views;
using UnityEngine;
using UnityEngine.UI;
using IDL = Sydenor.Backend.Translation.I18n;

namespace Sydenor.UI.Common.Search.FilterPanel
{
    public abstract class FilterPanelView : SidePanelView
    {
        /// <summary>
        /// Holds the sections in the order they were added; layout and navigation both follow this
        /// order.
        /// </summary>
        private readonly List<global::PeldaRia.UI.UIRect> sections = new();

        protected readonly List<TagListView> tagLists = new();

        public Action FilterSubmitted;

        public Action ResetButtonClicked;

        protected bool listeningEnabled;

        protected override void Initialize()
        {
            base.Initialize();
            SetButtonTexts(IDL.Get("SearchFilterShowButton"), IDL.Get("SearchFilterClearButton"));
        }

        /// <summary>
        /// Tags are cleared before ResetButtonClicked runs, so its listeners see an empty
        /// selection.
        /// </summary>
        protected override void OnResetButton()
        {
            tagLists.ForEach(list => list.ClearSelection());
            ResetButtonClicked?.Invoke();
        }

        protected override void OnActionButton()
        {
            FilterSubmitted?.Invoke();
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();
            // Each section starts where the previous one ends. Example: heights 100 and 80 give
            // tops 0 and 100 and a content height of 180.
            ScrollViewContentHeight = sections.Aggregate(0f, (top, section) =>
            {
                section.Width = Width;
                section.LayoutChildrenIfNeeded();
                section.Top = top;
                section.Left = 0;
                return section.Bottom;
            });
        }

        protected SectionView AddSection(string goName, string titleText, global::PeldaRia.UI.UIRect nextToTitleItem = null)
        {
            var section = Create<SectionView>(ContentTransform, goName);
            section.SetTitle(titleText, nextToTitleItem);
            section.SizeChanged = () => NeedsLayoutChildren = true;
            // Copies the delegate the panel holds at this moment. A later reassignment on the
            // panel does not reach sections already added.
            section.NeedsNavigationUpdate = NeedsUpdateNavigation;

            // Only sections after the first get a top separator, so there is no line above the
            // first section.
            if (sections.Count > 0)
            {
                CreateSeparator(section.transform, SeparatorAnchor.Top);
            }

            sections.Add(section);
            return section;
        }

        protected RangeSliderView CreateSliderSection(string goName, string titleText)
        {
            var sliderSection = AddSection($"Section_{goName}", titleText);
            var slider = Create<RangeSliderView>(goName);
            // Slider changes go to the virtual OnSlidersChanged, which subclasses override to
            // react.
            slider.ValueChanged += OnSlidersChanged;
            sliderSection.AddItem(slider);
            return slider;
        }

        protected PanelSwitchItem CreateSwitchItem(Transform transform, string localazyKey, UnityEngine.Events.UnityAction<bool> onValueChanged)
        {
            var switchItem = CreateItem<PanelSwitchItem>(transform, localazyKey);
            switchItem.OnValueChanged.AddListener(onValueChanged);
            
            return switchItem;
        }

        private T CreateItem<T>(Transform transform, string localazyKey) where T : PanelSettingsItem
        {
            var item = Create<T>(transform, "item");
            item.Title = IDL.Get(localazyKey);
            return item;
        }

        protected virtual void OnSlidersChanged(float? min, float? max)
        {
        }

        protected virtual void OnTagsChanged(FilterButtonExtraCrossView button)
        {
        }

        public override void UpdateNavigation(UINavigation navigation)
        {
            if (navigation == null || !navigation.enabled)
            {
                return;
            }

            // Only sections that implement IFilterSection take part. First() below throws if there
            // are none.
            var navSections = sections.OfType<IFilterSection>().ToList();
            var closeNode = GetCloseNode(navigation);
            var borderNodes = navSections.Select(sect => sect.GetBorderNodes(navigation)).ToList();
            var (resetNode, actionNode) = ControlButtonsNavigation(navigation);
            closeNode.Down(borderNodes.First().Top);
            for (var i = 0; i < borderNodes.Count; i++)
            {
                var sect = navSections[i];
                // Links each section to the one above it (the close node for the first) and to the
                // one below it (for the last, the reset button, or the action button when there is
                // none).
                var box = new Node.NavBox(
                    i > 0 ? borderNodes[i - 1].Bottom : closeNode,
                    null,
                    i >= borderNodes.Count - 1 ? resetNode ?? actionNode : borderNodes[i + 1].Top,
                    null);

                sect.Navigation(navigation, box, Content.RectTransform, i == borderNodes.Count - 1);
            }

            // Down from the action and reset buttons, and up from the close node, wrap around, so
            // vertical movement forms a loop.
            actionNode.Up(Content.RectTransform).Right(resetNode).Down(closeNode);
            resetNode?.Up(Content.RectTransform).Left(actionNode).Down(closeNode);
            closeNode.Up(resetNode ?? actionNode);
        }
    }
}
