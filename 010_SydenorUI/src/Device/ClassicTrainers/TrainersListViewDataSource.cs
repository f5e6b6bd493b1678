/*
 * Supplies the list view with a single headerless section of trainer names, one row per string in
 * Data. Rows reuse recycled TrainerView items under one recycle id, and a new item is created only
 * when none is available.
 */
using System.Collections.Generic;
using PeldaRia.UI;
using PeldaRia.UI.ListView;
using Sydenor.UI.Common.Consts;

namespace Sydenor.UI.Device.ClassicTrainers
{
	public class TrainersListViewDataSource : IListViewDataSource
	{
		private const string RecycleId = "TrainerView";
		public List<string> Data = new List<string>();

		public UIRect GetHeader(UIListView listView, int section, out bool autoDestroy)
		{
			autoDestroy = true;
			return null;
		}

		public float GetHeaderHeight(UIListView listView, int section)
		{
			return 0f;
		}

		public UIListViewItem GetItem(UIListView listView, int section, int row)
		{
			var trainerName = Data[row];

			var item = (TrainerView)listView.GetRecycledItem(RecycleId);

			if (item == null)
			{
				item = UIRect.Create<TrainerView>(listView.transform);
				item.RecycleId = RecycleId;
			}

			item.SetTrainerName(trainerName);
			item.name = RecycleId + row;

			// Selected rows are blue; the others alternate, e.g. row 0 dark, row 1 clear, row 2
			// dark.
			if (listView.IsItemSelected(new ListViewPath(section, row)))
			{
				item.BackgroundColor = Colors.Blue;
			}
			else
			{
				item.BackgroundColor = row % 2 == 1 ? Colors.Clear : Colors.Black25;
			}

			return item;
		}

		public float GetItemHeight(UIListView listView, int section, int row)
		{
			return TrainerView.ViewHeight;
		}

		public int GetRowCount(UIListView listView, int section)
		{
			return Data.Count;
		}

		public int GetSectionCount(UIListView listView)
		{
			return 1;
		}

		/// <summary>
		/// Nothing to refresh here; GetItem sets the name and colour whenever a row is fetched.
		/// </summary>
		public void UpdateItem(UIListView listView, int section, int row)
		{
		}
	}
}
