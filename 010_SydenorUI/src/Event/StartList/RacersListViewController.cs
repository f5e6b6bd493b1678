/*
 * Connects a RacersListView to a RacersDataSource. SetItems replaces the data source on every
 * call, using the current leader uid and external flag, so those properties only take effect if
 * they are set before SetItems. After reloading, it asks the view to restore the selection.
 */
using System.Collections.Generic;
using Sydenor.Backend.Event.Model;
using PeldaRia.Logging;
using PeldaRia.UI.Controller;
using PeldaRia.UI.ListView;

namespace Sydenor.UI.Event.StartList
{
    public class RacersListViewController : ViewController
    {
        public const int PageSize = 10;

        private RacersListView view;
        public string GroupRideLeaderFirebaseUid { get; set; } = string.Empty;
        public bool IsExternal { get; set; }

        /// <summary>
        /// Reads and writes the list owned by the current data source, so it depends on SetItems
        /// having assigned one.
        /// </summary>
        public List<EventRider> Data
        {
            get => ((RacersDataSource)view.DataSource).Data;
            set => ((RacersDataSource)view.DataSource).Data = value;
        }

        protected override void Awake()
        {
            base.Awake();
            view = GetComponent<RacersListView>();
        }

        public void SetItems(IEnumerable<EventRider> racers)
        {
            view.DataSource = new RacersDataSource(GroupRideLeaderFirebaseUid, IsExternal);

            Data.Clear();
            Data.AddRange(racers);
            view.ReloadData();
            view.NeedReselectLastItem = true;
        }
    }
}
