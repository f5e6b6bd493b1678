/*
 * Stacks a header and added items vertically, 40 units apart inside margins, and lays them out
 * again whenever an item reports a size change. For keyboard or controller navigation, items that
 * implement IFilterSection are treated as nested sections. GetBorderNodes sums up their entry
 * points, and Navigation links each section to the previous and next one, with the header above
 * the first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Sydenor.UI.Common.Navigation;
using UnityEngine.UI;
using PeldaRia.UI;
using TMPro;
using PeldaRia.Utils;
using Unity.VisualScripting;

namespace Sydenor.UI.Common.Search.FilterPanel
{
	public class SectionView : UIRect, IFilterSection
	{
		private FilterPanelHeaderView header;

		private List<UIRect> items = new List<UIRect>();

		private Insets margins = new Insets(80, 40, 80, 40);

		protected override void Initialize()
		{
			base.Initialize();
			LayoutChildrenMode = LayoutChildrenModeType.CustomLayout;
			header = UIRect.Create<FilterPanelHeaderView>(transform, "header");
		}

		protected override void LayoutChildren()
		{
			base.LayoutChildren();

			// The seed is margins.top minus 40 and each active item adds 40, so the first item
			// sits at margins.top and every later item starts 40 below the previous bottom.
			// Inactive items take no space. With no active items the height is margins.top - 40 +
			// margins.bottom.
			Height = margins.bottom + items.Where(item => item.Active).Aggregate(margins.top - 40, (top, item) =>
			{
				item.Width = Width - margins.leftRight;
				item.LayoutChildrenIfNeeded();
				item.Left = margins.left;
				item.Top = top + 40;
				return item.Bottom;
			});
		}

		public void SetTitle(string text, UIRect nextToTitleItem = null)
		{
			header.Set(text, nextToTitleItem);
			// The header is appended at the current end of items, so calling SetTitle after
			// AddItem places it below the earlier items. An empty title removes it from the stack.
			if (string.IsNullOrEmpty(text))
				items.Remove(header);
			else if (!items.Contains(header))
				items.Add(header);
			NeedsLayoutChildren = true;
		}

		public void AddItem(UIRect item)
		{
			item.Parent = transform;
			// Any SizeChanged handler already on the item is replaced.
			item.SizeChanged = () => { NeedsLayoutChildren = true; };
			items.Add(item);
			if (item is IFilterSection filterSection)
			{
				// The delegate is handed over at this point, and later assignments to this
				// section's NeedsNavigationUpdate do not reach the child, so set it before adding
				// items.
				filterSection.NeedsNavigationUpdate = NeedsNavigationUpdate;
			}
			NeedsLayoutChildren = true;
		}

		private List<Node.NavBox> ChildNavBoxes(UINavigation navigation) =>
			items.OfType<IFilterSection>().Select(section => section.GetBorderNodes(navigation)).ToList();

		public Node.NavBox GetBorderNodes(UINavigation navigation)
		{
			Button navigableItem = header.NavigableItem;
			var headerNode = navigation.Add(navigableItem);
			var childrenNodeBoxes = ChildNavBoxes(navigation).NotNull().ToList();

			//If no child sections, there are no border nodes.
			if (!childrenNodeBoxes.Any())
				return null;

			// The top is the header when it has a node, else the first child's top. Right and left
			// come from the first child, and bottom from the last.
			var top = headerNode ?? childrenNodeBoxes.FirstOrDefault()?.Top;
			return new Node.NavBox(top, childrenNodeBoxes.FirstOrDefault()?.Right,
				childrenNodeBoxes.LastOrDefault()?.Bottom, childrenNodeBoxes.FirstOrDefault()?.Left);
		}

		public void Navigation(UINavigation navigation, Node.NavBox neighbours, RectTransform panel, bool last)
		{
			Button navigableItem = header.NavigableItem;
			var headerNode = navigation.Add(navigableItem);
			var sections = items.OfType<IFilterSection>().ToList();
			var sectionsWithChildren = new List<IFilterSection>();
			var childrenNodeBoxes = ChildNavBoxes(navigation);
			// Both lists come from the same OfType sequence, so index i in each refers to the same
			// section. Sections whose box is null are dropped.
			for (var i = 0; i < childrenNodeBoxes.Count; i++)
			{
				if (childrenNodeBoxes[i] != null)
					sectionsWithChildren.Add(sections[i]);
			}

			var nonNullNavBoxes = childrenNodeBoxes.NotNull().ToList();
			for (var i = 0; i < sectionsWithChildren.Count; i++)
			{
				var section = sectionsWithChildren[i];
				// The first section links up to the header, or to the outer top when there is no
				// header node. Later sections link up to the previous section's bottom and down to
				// the next one's top, and the last links down to the outer bottom. Only the final
				// section gets last when this section is last.
				var headerNodeNav = i <= 0 ? headerNode ?? neighbours.Top : nonNullNavBoxes[i - 1].Bottom;
				var sectionNeighbours = new Node.NavBox(headerNodeNav, null,
					i < nonNullNavBoxes.Count - 1 ? nonNullNavBoxes[i + 1].Top : neighbours.Bottom, null);
				section.Navigation(navigation, sectionNeighbours, panel, last && i == nonNullNavBoxes.Count - 1);
			}

			var firstNavBox = childrenNodeBoxes.FirstOrDefault(x => x != null);
			// The header links up to the outer top and down into the first section, or straight to
			// the outer bottom when there is none.
			headerNode?.Up(neighbours.Top).Down(firstNavBox?.Top ?? neighbours.Bottom);
		}

		public Action NeedsNavigationUpdate { get; set; }

		public static UIImageLabel CreateNoticeLabel(Transform transform, string goName, string text)
		{
			var infoLabel = Common.Factories.ImageLabelFactory.Design3.Create(transform, goName,
				Styles.LabelStyles.Text20Bold,
				UnityEngine.Resources.Load<Sprite>("Images/Design3/icon-info-outline"),
				Consts.Colors.Design3.Text.Muted, text, 40);
			infoLabel.BackgroundColor = Consts.Colors.Design3.Background.Notice;
			infoLabel.Label.OverflowMode = TextOverflowModes.Ellipsis;

			infoLabel.Height = 72;
			// Half of the 72 height as radius gives a pill shape.
			infoLabel.CornerRadius = Vector4.one * (infoLabel.Height * 0.5f);

			//Make label bigger than text because of icon and paddings adjust
			infoLabel.Width += 48;
			return infoLabel;
		}
	}
}
