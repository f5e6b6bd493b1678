/*
 * Supplies tiles to a horizontal list, showing empty placeholder tiles until real data is
 * available and an initial 500 ms period has passed. Setting Data asks the owner, through
 * NeedsReload, to reload the list, but not during that period; when the countdown ends it raises
 * NeedsReload itself if data has arrived by then.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Sydenor.Backend.ContentProvider.Container;
using PeldaRia.UI;
using PeldaRia.UI.ListView;
using PeldaRia.Utils.Threading;

namespace Sydenor.UI.Common.Content.SwimLane
{
	public class SwimLineDataSource : IHorizontalListViewDataSource
	{
		public TileSizeType SizeType { get; set; }
		
		public Action NeedsReload;

		private IReadOnlyList<ITileContainer> data;
		
		public IReadOnlyList<ITileContainer> Data
		{
			get => data;
			set
			{
				data = value;

				// Reloads are held back during the initial period; StartInitialMockCountdown
				// raises the reload once it ends.
				if (!mockTimeout)
				{
					NeedsReload?.Invoke();
				}
			}
		}

		public int RowIndex { get; set; }
        
		private readonly TimeSpan mockPeriod= TimeSpan.FromMilliseconds(500);
		private bool mockTimeout = true;

		/// <summary>
		/// Five placeholders while no data has been set, and one once data is set but placeholders
		/// are still shown.
		/// </summary>
		private int PlaceholderTilesCount => Data == null ? 5 : 1;

		/// <summary>
		/// Placeholders are shown during the initial period even if Data already has items, and
		/// whenever Data is null or empty.
		/// </summary>
		private bool Mock => mockTimeout || Data == null || Data.Count == 0;

		public SwimLineDataSource()
		{
			// Starts the timer from the constructor without awaiting it, so the constructor
			// returns immediately.
			StartInitialMockCountdown().AsyncCall();
		}
		
		public Action Selected;
        
		private async Task StartInitialMockCountdown()
		{
			await Task.Delay(mockPeriod);
			mockTimeout = false;

			if (Data != null)
			{
				NeedsReload?.Invoke();
			}
		}

		public UIListViewItem GetItem(UIHorizontalListView listView, int index)
		{
			var reuseKey = Mock ? "placeholder" : "unified";
			// Placeholders and real tiles use separate recycle keys, so a placeholder never reuses a real tile.
			var item = (TileContainerView)listView.GetRecycledItem(reuseKey);
			if (item == null)
			{
				item = UIRect.Create<TileContainerView>(listView.transform);
				item.RecycleId = reuseKey;
				item.Selected = () =>
				{
					Selected?.Invoke();
				};
			}
			item.ColumnIndex = index;
			item.RowIndex = RowIndex;
			// Placeholders stay empty; only real data is set.
			if (!Mock)
			{
				item.Set(Data[index]);
			}
			return item;
		}

		public float GetItemWidth(UIHorizontalListView listView, int index)
		{
			// Real items may specify their own width. Placeholders and all other items use the
			// size type's width, which includes spacing.
			if (!Mock)
			{
				if (Data[index] is ICustomWidthTileContainer customWidthTileContainer)
				{
					return customWidthTileContainer.TileWidth;
				}
			}
			return SwimLaneView.GetTileSize(SizeType).x;
		}

		public int GetItemCount(UIHorizontalListView listView)
		{
			return Mock ? PlaceholderTilesCount : Data.Count;
		}
	}
}
