/*
 * Serves as the base for a side panel. The top has a close button and a centred title. The middle
 * is a content area that scrolls vertically. The bottom holds an action button and a reset button.
 * Separator lines divide the three bands. Subclasses fill the scroll content, handle the two
 * buttons and build navigation, using the helpers for separators, group heights and button nodes.
 * LayoutChildren fits the scroll view between the title separator and the buttons separator. A
 * size handler on the content keeps the view scrolled to the bottom as the content grows, but only
 * when the view is already near the bottom.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sydenor.UI.Common.Buttons;
using static Sydenor.UI.Common.Consts.Colors;
using Sydenor.UI.Common.Factories;
using Sydenor.UI.Common.Navigation;
using Sydenor.UI.Common.SidePanelScreen;
using Sydenor.UI.Common.Styles;
using PeldaRia.UI;
using UnityEngine;
using UnityEngine.UI;
using Design3Consts = Sydenor.UI.Common.Consts.Colors.Design3;
using Node = Sydenor.UI.Common.Navigation.Node;

namespace Sydenor.UI.Common.Views
{
	public abstract class SidePanelView : UIView, IPanelView
	{
		private const string CloseIconPath = "Images/Design3/icon-no";

		/// <summary>
		/// The list holds every separator this panel creates, including ones placed inside the
		/// content. Layout stretches each of them to the panel width.
		/// </summary>
		private readonly List<UIView> separators = new List<UIView>();
		private SimpleButton closeButton;
		protected UIScrollView scrollView;
		protected SimpleButton resetButton;
		protected SimpleButton actionButton;

		private UIView titleSeparator;
		protected UILabel titleLabel;
		protected UIView buttonsSeparator;

		private float oldScrollHeight;

		public Action NeedsUpdateNavigation { get; set; }

		protected abstract void OnResetButton();
		protected abstract void OnActionButton();
		public abstract void UpdateNavigation(UINavigation navigation);

		protected Transform ContentTransform => scrollView.Content.transform;

		protected float ScrollViewContentHeight
		{
			get => scrollView.Content.Height;
			set => scrollView.Content.Height = value;
		}

		protected UIRect Content => scrollView.Content;

		protected override void Initialize()
		{
			base.Initialize();

			BackgroundColor = Design3Consts.Background.Subtle;
			closeButton = ButtonFactory.Design3.Create(transform, nameof(closeButton), ButtonStyles.Close.LargeDark, icon: Resources.Load<Sprite>(CloseIconPath));
			titleLabel = LabelFactory.Design3.Create(transform, nameof(titleLabel), LabelStyles.Uppercase24, Design3Consts.Text.Default);
			// The title separator is created first, so it is separators[0]. Layout uses that entry
			// as the top of the scroll view.
			titleSeparator = CreateSeparator(transform);
			scrollView = CreateScrollView();
			buttonsSeparator = CreateSeparator(transform);
			// The labels "Reset" and "Submit" are defaults. SetButtonTexts replaces them and
			// resizes the buttons.
			resetButton = ButtonFactory.Design3.Create(transform, "resetButton", ButtonStyles.Tertiary.XLarge, "Reset", null, true, OnResetButton);
			actionButton = ButtonFactory.Design3.Create(transform, "actionButton", ButtonStyles.Accent.XLarge, "Submit", null, true, OnActionButton);
			NeedsUpdateNavigation?.Invoke();
		}

		public void SetTitle(string title)
		{
			titleLabel.Text = title;
			NeedsLayoutChildren = true;
		}

		public void OnClose(System.Action action)
		{
			// Actions are added with +=, so repeated calls stack. Every added action runs on a
			// click.
			closeButton.Action += action;
		}

		protected UIView CreateSeparator(Transform parent = null, SeparatorAnchor anchor = SeparatorAnchor.None)
		{
			// Defaulting to the scroll content needs scrollView to exist. That is why Initialize
			// passes transform explicitly for the title separator, which is created before the
			// scroll view.
			if (parent == null) { parent = ContentTransform; }

			var separator                 = Create<UIView>(parent, "separator");
			separator.Position = default;
			separator.Height              = 2;
			separator.BackgroundColor     = Design3Consts.NonContextual.ElectricIndigo.Default;

			if (anchor != SeparatorAnchor.None)
			{
				// A top anchor pins the line to y = 1 and a bottom anchor pins it to y = 0. Both
				// stretch it across x from 0 to 1.
				var c = anchor == SeparatorAnchor.Top ? 1 : 0;
				separator.RectTransform.anchorMin = new Vector2(0, c);
				separator.RectTransform.anchorMax = new Vector2(1, c);
			}

			separators.Add(separator);
			return separator;
		}
		
		protected void SetButtonTexts(string actionButtonName, string resetButtonName)
		{
			actionButton.Text = actionButtonName;
			resetButton.Text = resetButtonName;
			
			// The buttons are resized to fit their new text, because layout centres the pair using
			// their widths.
			actionButton.SetPreferredSize();
			resetButton.SetPreferredSize();
		}

		private UIScrollView CreateScrollView()
		{
			var uiScrollView = ScrollViewFactory.Create(transform);
			uiScrollView.name = "scrollView";
			uiScrollView.Viewport.MaskChildren = true;
			uiScrollView.Horizontal = false;
			uiScrollView.EnsureVisibleVerticalMargins = new Vector2(40, 40);
			Destroy(uiScrollView.HorizontalScrollBar.gameObject);
			uiScrollView.MovementType = ScrollRect.MovementType.Clamped;
			// The view jumps to the bottom only when the content has grown and the normalized
			// position is below 0.2, which means near the bottom. For example, growth from 800 to
			// 900 px at position 0.1 scrolls down, but the same growth at 0.5 does not.
			uiScrollView.Content.SizeChanged = () =>
			{
				// we want preferred size to be gradually enlarged and the content scrolled to the bottom
				if (oldScrollHeight < uiScrollView.Content.Height && uiScrollView.VerticalNormalizedPosition < .2f)
				{
					uiScrollView.ScrollToBottom(false);
				}

				oldScrollHeight = uiScrollView.Content.Height;
			};
			return uiScrollView;
		}

		protected static float GetGroupHeight<T>(ICollection<T> group, float space) where T : UIRect
		{
			var visibleSettingSettings = group?.Where(item => item.Active).ToList();
			// The result is the summed height of the active items plus one gap between each pair.
			// For example, three active items of 72 px with space 16 give 216 + 32 = 248. A null
			// group or a group with no active items gives 0.
			return visibleSettingSettings?.Count <= 0 ? 0 : visibleSettingSettings?.Sum(item => item.Height) + ((visibleSettingSettings?.Count - 1) * space) ?? 0;
		}

		protected void ScrollToBottom()
		{
			scrollView.ScrollToBottom(false);
		}

		protected override void LayoutChildren()
		{
			base.LayoutChildren();
			closeButton.Top   = 24;
			closeButton.Right = Width - 24;
			titleLabel.TrimSize();
			titleLabel.CenterY = closeButton.CenterY;
			titleLabel.CenterX = Width * 0.5f;

			foreach (var separator in separators)
			{
				separator.Width = Width;
				separator.Left  = 0;
			}

			titleSeparator.Top   = closeButton.Bottom + 24;
			scrollView.Width     = Width;
			scrollView.Top       = separators[0].Bottom;
			actionButton.Bottom  = Bottom - 24;
			// The pair is centred with a 24 px gap. For example, width 600 with buttons 160 and
			// 200 wide puts the action button at 108 and the reset button at 108 + 160 + 24 = 292.
			actionButton.Left    = (Width - resetButton.Width - actionButton.Width - 24) * 0.5f;
			resetButton.CenterY  = actionButton.CenterY;
			resetButton.Left     = actionButton.Right + 24;
			buttonsSeparator.Width     = Width;
			buttonsSeparator.Top = actionButton.Top - 40;
			buttonsSeparator.Left      = 0;
			// The scroll view fills the space from the bottom of the title separator to the
			// buttons separator, which sits 40 px above the action button.
			scrollView.Height      = buttonsSeparator.Top - titleSeparator.Bottom;
			scrollView.Content.Width = Width;
		}

		protected (Node actionButton, Node resetButton) ControlButtonsNavigation(UINavigation navigation)
		{
			var resetButtonNode  = navigation.Add(resetButton.ButtonComponent);
			// A hidden action button gets no node. The reset node is still linked with that null
			// value, while the action links are skipped through the ?. operator.
			var actionButtonNode = actionButton.Active ? navigation.Add(actionButton.ButtonComponent) : null;

			resetButtonNode.Left(actionButtonNode).Down(actionButtonNode);
			actionButtonNode?.Right(resetButtonNode).Up(resetButtonNode);


			return (actionButtonNode, resetButtonNode);
		}

		protected Node GetCloseNode(UINavigation navigation)
		{
			var node = navigation.Add(closeButton.ButtonComponent);
			// The close button becomes the default focus of this navigation.
			navigation.Default = node;

			return node;
		}
        
		protected enum SeparatorAnchor
		{
			Top,
			Bottom,
			None
		}
	}
}
