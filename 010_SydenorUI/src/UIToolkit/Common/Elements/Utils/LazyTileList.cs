/*
 * Lays tiles out in one horizontal row with a fixed-size container per data entry, but builds real
 * tile content only for containers near the visible area. Reload rebuilds every container from
 * Data, or four placeholders when Data is null, and then runs the visibility pass in
 * GeometryChanged. That pass also runs on geometry changes, on the observed scroll view's
 * horizontal scroller and on RefreshActive. It works out an index window relative to RelativeRoot
 * or the screen root, then loads or unloads each container whose state disagrees with that window.
 */
using System.Collections.Generic;
using System.Linq;
using NLog;
using Sydenor.Backend.ContentProvider.Container;
using Sydenor.Backend.ContentProvider.Model;
using Sydenor.UI.UIToolkit.Common.Elements.Tiles;
using PeldaRia.Logging;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Common.Elements.Utils
{
	[UxmlElement]
	public partial class LazyTileList : VisualElement, IOrderableTileOwner
	{
		public const string UssClassName = "lazy-tile-list";
		public const string ItemClassName = "lazy-tile-list__item";
		public const string OutOfBoundsItemClassName = "lazy-tile-list__item--out-of-bounds";
		public const string PlaceholderItemClassName = "lazy-tile-list__item--placeholder";

		/// <summary>
		/// Changing TileSize, Spacing or OverdrawItems rebuilds every container through Reload,
		/// which discards all loaded tiles.
		/// </summary>
		private TileSizeType tileSize = TileSizeType.Medium;
		[UxmlAttribute]
		public TileSizeType TileSize
		{
			get => tileSize;
			set
			{
				if (tileSize != value)
				{
					tileSize = value;
					Reload();
				}
			}
		}
		private float spacing = 16;
		[UxmlAttribute]
		public float Spacing
		{
			get => spacing;
			set
			{
				if (spacing != value)
				{
					spacing = value;
					Reload();
				}
			}
		}
		/// <summary>
		/// Number of extra items kept loaded on each side of the visible window.
		/// </summary>
		private int overdrawItems = 3;
		[UxmlAttribute]
		public int OverdrawItems
		{
			get => overdrawItems;
			set
			{
				if (overdrawItems != value)
				{
					overdrawItems = value;
					Reload();
				}
			}
		}
		/// <summary>
		/// Null shows placeholders, while an empty list produces no containers at all.
		/// </summary>
		private List<BaseTileViewModel> Data { get; set; }
		
		private readonly List<VisualElement> items = new();
		/// <summary>
		/// Index-aligned with items: slot i holds the tile loaded into container i, or null while
		/// that container is unloaded.
		/// </summary>
		private readonly List<Tile> sparseLoadedTiles = new();
		/// <summary>
		/// Coordinate space for the visibility pass; when null, GetRoot is used instead.
		/// </summary>
		public VisualElement RelativeRoot { get; set; }

		private ScrollView scrollViewToObserve;
		public ScrollView ScrollViewToObserve
		{
			get => scrollViewToObserve;
			set
			{
				if (scrollViewToObserve == value)
				{
					return;
				}

				// Unhooks from the previous scroll view so its scroller stops triggering
				// visibility passes.
				if (scrollViewToObserve != null)
				{
					scrollViewToObserve.horizontalScroller.valueChanged -= OnScrollValueChanged;
				}

				scrollViewToObserve = value;
				if (scrollViewToObserve != null)
				{
					scrollViewToObserve.horizontalScroller.valueChanged += OnScrollValueChanged;
				}
			}
		}

		public LazyTileList()
		{
			AddToClassList(UssClassName);
			style.flexDirection = FlexDirection.Row;
			usageHints = UsageHints.DynamicTransform | UsageHints.GroupTransform;
			RegisterCallback<GeometryChangedEvent>(GeometryChanged);
			// If the element is not laid out yet, the pass inside Reload does nothing, and loading
			// waits for the first GeometryChangedEvent.
			Reload();
		}

		public void ClearData()
		{
			Data = null;
			Reload();
		}

		public void SetData(List<BaseTileViewModel> data)
		{
			Data = data;
			Reload();
		}

		public void RefreshActive()
		{
			GeometryChanged(null);
		}

		protected void Reload()
		{
			Clear();
			items.Clear();
			sparseLoadedTiles.Clear();

			if (Data == null)
			{
				// generate placeholders
				const int placeholderCount = 4;
				for (var index = 0; index < placeholderCount; index++)
				{
					var item = CreateItem(index);
					Add(item);
					items.Add(item);
					sparseLoadedTiles.Add(null);
				}
			}
			else
			{
				for (var index = 0; index < Data.Count; index++)
				{
					// Per-iteration copy, so each submit handler keeps its own index.
					var capturedIndex = index;
					var item = CreateItem(index);
					Add(item);
					item.focusable = true;

					items.Add(item);
					sparseLoadedTiles.Add(null);

					item.RegisterCallback<NavigationSubmitEvent>(
						e =>
						{
							// Ignores submits that bubble up from child elements, so only a
							// focused container reacts.
							if (e.target != item)
							{
								return;
							}

							// Forwards the submit to the loaded tile. An unloaded slot is null, so
							// nothing is clicked, but the event is still stopped.
							sparseLoadedTiles.ElementAtOrDefault(capturedIndex)?.Click();
							e.StopPropagation();
						});
				}
			}

			GeometryChanged(null);
		}

		private VisualElement CreateItem(int index)
		{
			var result = new VisualElement();
			result.AddToClassList(ItemClassName);
			// Each container starts out as a placeholder and out of bounds, so the first pass
			// treats it as inactive and loads it if it is in range.
			result.AddToClassList(PlaceholderItemClassName);
			result.AddToClassList(OutOfBoundsItemClassName);
			result.name = $"Item-{index}";

			var item = Data?.ElementAtOrDefault(index);
			// Size comes from each view model, but the window math uses only TileSize.GetWidth
			// plus spacing.
			var size = UitkTileAssets.GetTileSize(item, TileSize);
			result.style.flexShrink = 0;
			result.style.width = size.x;
			result.style.height = size.y;
			result.style.marginRight = spacing;

			return result;
		}

		private void OnScrollValueChanged(float a)
		{
			GeometryChanged(null);
		}

		private void GeometryChanged(GeometryChangedEvent a)
		{
			if (!VisualElementExtensions.IsLayouted(this))
			{
				return;
			}

			var relativeRoot = RelativeRoot ?? GetRoot();
			// Own content rect in relativeRoot coordinates; xMin turns negative once the row
			// scrolls past the left edge.
			var contentArea = this.ChangeCoordinatesTo(relativeRoot, contentRect);
			var relativeRootSize = relativeRoot.contentRect.size;
			
			// Anchor ourself to left edge (visible target area starts at 0)
			var leftAreaBound = -contentArea.xMin;
			var rightAreaBound = relativeRootSize.x - contentArea.xMin;		
			var tileSize = TileSize.GetWidth();
			// Example: width 200 and spacing 16 give a stride of 216. With xMin −1000 and a root
			// width of 1920, fromIndex = floor(1000/216) − 3 = 1 and toIndex = ceil(2920/216) + 3
			// = 17, inclusive.
			var fromIndex = Mathf.Max(Mathf.FloorToInt(leftAreaBound / (tileSize + spacing)) - overdrawItems, 0);
			var toIndex = Mathf.CeilToInt(rightAreaBound / (tileSize + spacing)) + overdrawItems;
			
			for (var index = 0; index < items.Count; index++)
			{
				var shouldBeActive = index >= fromIndex && index <= toIndex; 
				// The out-of-bounds class is the only record of whether a container is currently
				// loaded.
				var itemActive = !items[index].ClassListContains(OutOfBoundsItemClassName);

				if(!itemActive && shouldBeActive)
				{
					LoadItem(index);
				}else if (itemActive && !shouldBeActive)
				{
					UnloadItem(index);
				}

			}
		}

		private void LoadItem(int i)
		{
			var container = items[i]; 
			container.RemoveFromClassList(OutOfBoundsItemClassName);
			// Placeholder containers only lose the out-of-bounds class and keep their placeholder
			// look.
			if (Data is null || i >= Data.Count)
			{
				// nothing to load
				return;
			}

			var viewModel = Data[i];
			var tile = UitkTileAssets.CreateFromViewModel(viewModel, TileSize);
			container.RemoveFromClassList(PlaceholderItemClassName);
			container.Add(tile.Root);
			sparseLoadedTiles[i] = tile;

			tile.SetForContainerPlacement();
		}

		private void UnloadItem(int i)
		{
			var item = items[i];
			item.AddToClassList(OutOfBoundsItemClassName);
			item.AddToClassList(PlaceholderItemClassName);
			// Removes the tile's root from the container and forgets the tile, so a later LoadItem
			// creates a fresh one.
			item.Clear();
			sparseLoadedTiles[i] = null;
		}

		private VisualElement GetRoot()
		{
			if (panel == null)
			{
				return null;
			}

			// Prefers the screen's root visual element and falls back to the panel's visual tree.
			return UitkScreen.GetScreen(panel)?.RootVisualElement ?? panel?.visualTree;
		}

		Vector2Int IOrderableTileOwner.GetTilePosition(VisualElement tile)
		{
			// assumes that each item/tile is unique
			var foundIndex = this.items.IndexOf(items.FirstOrDefault(x => x == tile.parent));
			if (foundIndex < 0)
			{
				// The tile is not inside any container of this list.
				return new Vector2Int(-1, -1);
			}

			// generate 2d vector where x == index of item in this list
			return new Vector2Int(foundIndex, 0);
		}
	}
}
