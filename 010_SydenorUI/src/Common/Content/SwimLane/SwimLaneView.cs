/*
 * Shows one horizontal row of content tiles for a swim-lane container, with a title, an optional
 * floating background image and directional navigation between the tiles. The container's
 * presentation style sets the tile size and the view height; Populate hands the current tile
 * containers to a SwimLineDataSource, which feeds the UIHorizontalListView. The data source's
 * NeedsReload callback reloads the list and raises NeedsNavigationUpdate. Navigation nodes are
 * built only from the list's visible items, so they are rebuilt whenever the visible set or the
 * load state changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sydenor.Backend.ContentProvider.Container;
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.Content.ContainerViews;
using Sydenor.UI.Common.Navigation;
using Unity.VisualScripting;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using PeldaRia.UI;
using PeldaRia.UI.ListView;
using PeldaRia.Utils;

namespace Sydenor.UI.Common.Content.SwimLane
{
	public class SwimLaneView : CompositeDataContainerView<SwimLaneContainer, ITileContainer>
	{
	    private const string BackgroundImageMask = "Images/Design3/Spotlight/bg-image-mask";
	    private const float BackgroundLeftOffset = 32f;
	    
	    /// <summary>
	    /// Starts at the Large tile height until OnContainerSet replaces it with the height for the
	    /// container's presentation style.
	    /// </summary>
	    private float tileHeight = GetTileSize(TileSizeType.Large).y;
	    
		public UIHorizontalListView ListView { get; private set; }
		
		/// <summary>
		/// Stored on the data source, which stamps it onto every tile it hands out in GetItem.
		/// </summary>
		public override int RowIndex
		{
			get => ListView.DataSource.RowIndex;
			set => ListView.DataSource.RowIndex = value;
		}
		
		private SwimLineDataSource source;
		
		protected UIMaskedCachedRawImageView floatingBackgroundImage;

		protected override void Initialize()
		{
			base.Initialize();
			LayoutChildrenMode = LayoutChildrenModeType.Manually;
			ListView = UIRect.Create<UIHorizontalListView>(transform, nameof(ListView));
			ListView.LeftMargin = LeftMargin;
			ListView.EnsureVisibleVerticalMargins = new Vector2(40, 40);
			ListView.EnsureVisibleHorizontalMargins = new Vector2(40, 40);
			// Scrolling changes which tiles exist, so the navigation graph built from VisibleItems
			// has to be rebuilt.
			ListView.OnVisibleItemsChanged.AddListener(() => NeedsNavigationUpdate?.Invoke());
			
			Destroy(ListView.HorizontalScrollBar.gameObject);
			
			ListView.DataSource = source = new SwimLineDataSource();
			source.NeedsReload += () =>
			{
				// NeedsReload can fire from the data source's delayed countdown, after this view
				// has already been destroyed, so the list is not touched in that case.
				if (IsDestroyed())
					return;
				
				ListView.ReloadData();
				NeedsNavigationUpdate?.Invoke();
			};
			
			SetPreferredHeight();
		}
		
		protected override void Start()
		{
			base.Start();
			// Only a content page that is a UIScrollView passes its scroll rect to the list view;
			// otherwise ParentScrollRectComponent is left unset.
			if (GetParentContentPage() is UIScrollView parentScrollView)
			{
				ListView.ParentScrollRectComponent = parentScrollView.ScrollRectComponent;
			}
		}

		protected override void OnContainerSet(SwimLaneContainer container)
		{
			// The size type must be set before the reload so that GetItemWidth returns widths for
			// the new style.
			source.SizeType = container.PresentationStyle;
			SetTitles(container.MetaData.Title, container.MetaData.Description);
			
			tileHeight = GetTileSize(container.PresentationStyle).y;
			SetPreferredHeight();
			ListView.ReloadData();
		}

		protected override void Populate(bool loadingMore)
		{
			base.Populate(loadingMore);
			
			// Setting Data already raises NeedsReload unless the data source is still in its
			// initial placeholder period; the explicit reload covers that period too.
			source.Data = CurrentDataContainers;
			ListView.ReloadData();

			// A null URL leaves any background from an earlier call in place.
			if (ContentContainer.FloatingBackgroundUrl != null)
			{
				SetFloatingBackground(ContentContainer.FloatingBackgroundUrl);
			}
		}

		protected override void LayoutChildren()
		{
			base.LayoutChildren();
			// The list spans the full width at the horizontal origin, one tile row high, below the
			// title area given by TopMargin.
			ListView.Width = Width;
			ListView.Left = 0;
			ListView.Height = tileHeight;
			ListView.Top = TopMargin;
			ListView.LeftMargin = LeftMargin;
			ListView.ReloadData();

			// The error view covers exactly the list area.
			if (errorView != null)
			{
				errorView.Position = ListView.Position;
				errorView.Size = ListView.Size;
			}
			SetPreferredHeight();
		}

		protected override void OnStateChanged(DataLoadState newState)
		{
			base.OnStateChanged(newState);
			// Tiles stay selectable in every state except Error, and are re-enabled once the state
			// leaves Error.
			bool enableItemSelection = newState != DataLoadState.Error;
			ListView.VisibleItems
				.Select(item => item.SelectableComponent)
				.NotNull()
				.ForEach(x => x.interactable = enableItemSelection);
			NeedsNavigationUpdate?.Invoke();
		}
		
		/// <summary>
		/// Returns the slot a tile occupies in the row. Any enum value not listed in the switch
		/// throws ArgumentOutOfRangeException.
		/// </summary>
		public static Vector2 GetTileSize(TileSizeType sizeTypeType, float spacing = 24f)
		{
			Vector2 tileSize = sizeTypeType switch
			{
				TileSizeType.Tiny => Measures.Tiles.TinyTileSize,
				TileSizeType.Small => Measures.Tiles.SmallTileSize,
				TileSizeType.Medium => Measures.Tiles.MediumTileSize,
				TileSizeType.Large => Measures.Tiles.LargeTileSize,
				TileSizeType.Huge => Measures.Tiles.HugeTileSize,
				_ => throw new ArgumentOutOfRangeException(nameof(sizeTypeType), sizeTypeType, null),
			};

			// Only the width includes the spacing. For example, a 300 × 400 tile with the default
			// spacing of 24 gives 324 × 400.
			return new Vector2(tileSize.x + spacing, tileSize.y);
		}

		public override bool HasNodes()
		{
			return ListView.VisibleItems.Length != 0;
		}
		
		/// <summary>
		/// Registers each visible tile's selectable with the navigation and drops tiles whose
		/// registration returns null, keeping the on-screen order.
		/// </summary>
		private List<Node> GetNodes(UINavigation navigation)
		{
			return ListView.VisibleItems.Select(item => navigation.Add(item.SelectableComponent)).NotNull().ToList();
		}

		private void SetPreferredHeight()
		{
			// Title area, one tile row, then 80 below it. For example, a TopMargin of 60 and a
			// tileHeight of 400 give a Height of 540.
			Height = TopMargin + tileHeight + 80;
		}
		
		public override Node.NavBox GetBorderNodes(UINavigation navigation)
		{
			var coreBox = base.GetBorderNodes(navigation);
			// While the error view is shown, its button is the only way into this lane from any
			// side.
			if (errorView != null && errorView.Active)
			{
				var errorNode = navigation.Add(errorView.ButtonComponent);
				return new Node.NavBox(errorNode, errorNode, errorNode, errorNode, null, box: coreBox);
			}
			
			var nodes = GetNodes(navigation);
			// Entry from any side lands on the first visible tile. With no visible tiles, the base
			// box is returned unchanged.
			return nodes.Count == 0 ? coreBox : new Node.NavBox(nodes[0], nodes[0], nodes[0], nodes[0], null, box: coreBox);
		}
		
		public override void Navigation(UINavigation navigation, Node.NavBox surroundings)
		{
			// The error button gets no Right link, so moving right from it goes nowhere.
			if (errorView != null && errorView.Active)
			{
				navigation.Add(errorView.ButtonComponent)
					.Left(surroundings.LeftRect)
					.Up(surroundings.TopRect)
					.Down(surroundings.BottomRect);
				return;
			}
			
			var nodes = GetNodes(navigation);
			// Builds a left/right chain. The first tile's Left leads out to the surrounding left
			// node, and the last tile gets no Right link.
			for (int i = 0; i < nodes.Count; i++)
			{
				if (i == 0)
				{
					nodes[i].Left(surroundings.LeftRect);
				}
				else
				{
					nodes[i].Left(nodes[i - 1]);
				}

				if (i < nodes.Count - 1)
				{
					nodes[i].Right(nodes[i + 1]);
				}

				// Each tile leads up and down directly to the surrounding nodes, and only when
				// those exist.
				if (surroundings.TopRect != null)
				{
					nodes[i].Up(surroundings.TopRect);
				}

				if (surroundings.BottomRect != null)
				{
					nodes[i].Down(surroundings.BottomRect);
				}
			}
		}

		public override void OnPageReappeared()
		{
			// Only visible items that are TileContainerView are notified; recycled tiles that are
			// off screen are not.
			ListView.VisibleItems.OfType<TileContainerView>().ForEach(x => x.OnPageReappeared());
		}
		
		private void SetFloatingBackground(string url)
		{
			// The image is created once. Later calls only change its Url.
			if (floatingBackgroundImage == null)
			{
				floatingBackgroundImage = UIRect.Create<UIMaskedCachedRawImageView>(ListView.transform, "floatingBackgroundImage");
				floatingBackgroundImage.MaskTexture = Resources.Load<Texture2D>(BackgroundImageMask);
				floatingBackgroundImage.FitIn = true;
				// First sibling under the list view, so it is drawn behind the tiles.
				floatingBackgroundImage.SetAsFirstSibling();
				floatingBackgroundImage.Size = new Vector2(1120, 640);
		
				floatingBackgroundImage.CenterY = ListView.Height * 0.5f;
				// Resting position. With a width of 1120, CenterX = 560 − 32 = 528, so the left
				// edge sits 32 left of the list.
				floatingBackgroundImage.CenterX = floatingBackgroundImage.Width * 0.5f - BackgroundLeftOffset;
			
				// Tracks scrolling through Content.Left. For example, content scrolled to a Left
				// of −300 moves CenterX to 228.
				ListView.OnValueChanged.AddListener(_ =>
				{
					floatingBackgroundImage.CenterX = ListView.Content.Left + floatingBackgroundImage.Width * 0.5f - BackgroundLeftOffset;
				});

				NeedsLayoutChildren = true;
			}
			floatingBackgroundImage.Url = url;
		}
	}
}
