/*
 * Lays out a horizontal row of buttons inside a scroll view that moves only sideways, and wires
 * those buttons into directed navigation. Initialize builds the scroll view and an empty button
 * list, and subclasses then fill the list through AddButton. LayoutChildren places the active
 * buttons from left to right, centred on the fixed base height. Start links the inner scroll view
 * to the page's scroll rect once the parent page exists. GetNodes, GetBorderNodes and Navigation
 * all register the same buttons with the navigation system.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using IEVO.UI.uGUIDirectedNavigation;
using Sydenor.Backend.ContentProvider.Container;
using Sydenor.Backend.ContentProvider.Model;
using Sydenor.Backend.Translation;
using Sydenor.UI.Common.Buttons;
using Sydenor.UI.Common.Factories;
using Sydenor.UI.Common.Navigation;
using PeldaRia.UI;
using Unity.VisualScripting;
using UnityEngine;

namespace Sydenor.UI.Common.Content.ContainerViews.DetailPage
{
    public abstract class ActionButtonsView<TContainer> : SingleDataContainerView<TContainer> where TContainer : IDataContentContainer<IContentData>
    {
        protected UIScrollView scrollView;
        protected List<SimpleButton> buttons;

        /// <summary>
        /// Height of the button strip; LayoutChildren centres the buttons vertically at half of it,
        /// which is 56.
        /// </summary>
        private float BaseHeight => 112;
        protected virtual float BottomMargin => 0;
        
        public override bool IsNecessaryForPage => true;
        public float DefaultHeight => BaseHeight + BottomMargin;

        protected override void Initialize()
        {
            base.Initialize();
            
            // The scroll view is configured for horizontal movement only, so its horizontal scroll
            // bar is destroyed and the viewport does not mask children.
            scrollView = ScrollViewFactory.Create(transform);
            scrollView.name = nameof(scrollView);
            scrollView.EnsureVisibleVerticalMargins = new Vector2(40f, 40f);
            scrollView.EnsureVisibleHorizontalMargins = new Vector2(40f, 40f);
            scrollView.Vertical = false;
            Destroy(scrollView.HorizontalScrollBar.gameObject);
            scrollView.Viewport.MaskChildren = false;
            scrollView.MovementType = UnityEngine.UI.ScrollRect.MovementType.Clamped;
            
            buttons = new List<SimpleButton>();
            
            // A subclass can override BottomMargin to add space below the fixed 112-unit strip.
            Height = DefaultHeight;
        }

        protected override void Start()
        {
            base.Start();
            
            // The parent scroll rect is only linked when the parent content page is itself a
            // UIScrollView.
            var page = GetParentContentPage() as UIScrollView;
            if(page != null && scrollView != null)
                scrollView.ParentScrollRectComponent = page.ScrollRectComponent;
        }

        /// <summary>
        /// Creates the button under the scroll view content and records it, so layout and
        /// navigation include it.
        /// </summary>
        protected SimpleButton AddButton(string buttonName, Styles.ButtonStyle style, string text, Sprite icon, Action action = null, Func<Task> asyncAction = null)
        {
            var btn = ButtonFactory.Design3.Create(scrollView.Content.transform, buttonName, style, text, icon,
                true, action, asyncAction: asyncAction);

            buttons.Add(btn);
            return btn;
        }

        /// <summary>
        /// Adopts a button the caller already built, moving it under the scroll view content.
        /// </summary>
        protected T AddButton<T>(T button) where T : SimpleButton
        {
            buttons.Add(button);
            button.Parent = scrollView.Content.transform;

            return button;
        }

        protected virtual float GetSpaceBetweenButtons(UIButton leftButton, UIButton rightButton)
        {
            // Neighbours of equal height get a 24-unit gap, and neighbours of different heights
            // get 40.
            return leftButton.Height == rightButton.Height ? 24f : 40f;
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();

            var left = 0f;
            var boxCenter = BaseHeight / 2;
            // Only active buttons are laid out
            var buttonsToLayOut = buttons.Where(b => b.Active).ToArray();
            for (int i = 0; i < buttonsToLayOut.Count(); i++)
            {
                var button = buttonsToLayOut[i];
                button.SetPreferredSize();
                
                button.CenterY = boxCenter;
                button.Left = left;
                left += button.Width;

                // A gap is only added between two buttons, never after the last one. For example,
                // widths 200 and 300 with equal heights give left = 200 + 24 + 300 = 524.
                if (i < buttonsToLayOut.Count() - 1)
                    left += GetSpaceBetweenButtons(button, buttonsToLayOut[i + 1]);
            }

            scrollView.Height = Height;
            scrollView.Content.Height = Height;
            scrollView.Width = HorizontalSpace;
            // Content is at least as wide as the view, so a short row never leaves the content
            // narrower than its viewport, while a long row becomes scrollable.
            scrollView.Content.Width = Mathf.Max(left, HorizontalSpace);
            scrollView.Top = TopMargin;
            scrollView.Left = LeftMargin;
        }

        public override bool HasNodes()
        {
            return true;
        }

        protected virtual List<Node> GetNodes(UINavigation navigation)
        {
            // Uses every recorded button, active or not, and drops entries for which
            // navigation.Add returned null.
            return buttons.Select(item => navigation.Add(item.ButtonComponent)).NotNull().ToList();
        }

        public override Node.NavBox GetBorderNodes(UINavigation navigation)
        {
            var navBox = base.GetBorderNodes(navigation);
            var nodes = GetNodes(navigation);
            if (nodes.Count > 0)
            {
                // All four border entries point at the first button. With no nodes, the base box
                // is returned unchanged.
                navBox = new Node.NavBox(left: nodes[0], right: nodes[0], top: nodes[0], bottom: nodes[0], box: navBox);
            }

            return navBox;
        }

        public override void Navigation(UINavigation navigation, Node.NavBox surroundings)
        {
            var nodes = GetNodes(navigation);
            for (var i = 0; i < nodes.Count; i++)
            {
                if (i == 0)
                {
                    // Only the first button leads left out of the row; the rest use automatic left
                    // navigation, as every button does for right.
                    nodes[i].Left(surroundings.LeftRect, 0.5f, false, false);
                }
                else
                {
                    nodes[i].Left(DirectedNavigationType.Value.Automatic);
                }
                
                nodes[i].Up(surroundings.TopRect, 0.5f, false, false);
                nodes[i].Down(surroundings.BottomRect, 0.5f, false, false);
                
                nodes[i].Right(DirectedNavigationType.Value.Automatic);
            }
        }
    }
}
