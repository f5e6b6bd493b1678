/*
 * Loads an event's start list through IEventManager when the screen starts, and again whenever
 * more than 300 seconds have passed since the last attempt. It caches the riders and rebuilds the
 * displayed list from that cache each time the search text, order type or direction changes: it
 * filters by username, pins the group-ride leader first, then sorts by name or FTP. It also
 * fetches the selected rider's avatar setup and passes it to the screen, dropping replies for
 * riders no longer selected. EventData and RacersListViewController must be set before Start runs
 * the first load.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Caliburn.Micro;
using Sydenor.Backend.Avatar;
using Sydenor.Backend.Event;
using Sydenor.Backend.Event.Model;
using Sydenor.Backend.Translation;
using Sydenor.UI.Common.Screens;
using PeldaRia.Logging;
using PeldaRia.Utils.Clocks;
using PeldaRia.Utils.Threading;

namespace Sydenor.UI.Event.StartList
{
    public class StartListScreenController : AppScreenController
    {
        public enum RacersOrderDirection
        {
            Ascending,
            Descending
        }

        public enum RacersOrderType
        {
            Name,
            Ftp
        }

        public struct StartListEventData
        {
            public string Id;
            public EventType Type;
            public string LeaderFirebaseUid;
        }

        private const float AutoRefreshInterval = 300; //in seconds

        public StartListEventData EventData { get; set; }
        public RacersListViewController RacersListViewController { get; set; }

        private IReadOnlyList<EventRider> riders;
        private RacersOrderType orderType;
        private RacersOrderDirection orderDirection;
        private TimeSpan lastLoadDataAttempt;
        private StartListScreenBase screen;
        private IEventManager eventManager;
        private IAvatarInfoManager avatarInfoManager;
        private string selectedUserFirebaseUid;

        protected override void Awake()
        {
            base.Awake();

            eventManager = IoC.Get<IEventManager>();
            screen = GetComponent<StartListScreenBase>();
            avatarInfoManager = IoC.Get<IAvatarInfoManager>();
        }
        
        protected override void Start()
        {
            base.Start();
            LoadData().AsyncCall();
        }

        protected void Update()
        {
            // lastLoadDataAttempt is set at the start of LoadData, so a load that is still pending
            // does not trigger another one every frame.
            if (Clock.SecondsSince(lastLoadDataAttempt) > AutoRefreshInterval)
            {
                LoadData().AsyncCall();
            }
        }

        protected override void OnDestroy()
        {
            selectedUserFirebaseUid = null;
            base.OnDestroy();
        }

        /// <summary>
        /// Filtering works on the cached riders and does not reload from the server.
        /// </summary>
        public void Search(string userName)
        {
            userNameFilter = userName;
            UpdateRacerList();
        }

        public void SetOrderType(RacersOrderType type)
        {
            orderType = type;
            UpdateRacerList();
        }

        public void SetOrder(RacersOrderDirection order)
        {
            orderDirection = order;
            UpdateRacerList();
        }

        private async Task LoadData()
        {
            screen.ShowLoading(true);
            // The timestamp is taken before the await, so the refresh interval counts from when
            // the request began.
            lastLoadDataAttempt = Clock.Now;
            
            riders = await eventManager.GetStartListAsync(EventData.Id);
            // The leader uid must be set before UpdateRacerList, because both the leader-first
            // sort and the new data source read it.
            if (EventData.Type == EventType.GroupRide)
            {
                RacersListViewController.GroupRideLeaderFirebaseUid = EventData.LeaderFirebaseUid;
            }

            if (IsDestroyed)
            {
                return;
            }

            // On a failed download, the previous list stays on screen, and the loading indicator
            // is still hidden below.
            if (riders == null)
            {
                log.Warn("Online race detail download failed");
            }
            else
            {
                UpdateRacerList();
            }
            
            screen.UpdateOnDataLoad();
            screen.ShowLoading(false);
        }

        public async Task LoadUserSetup(string firebaseUid)
        {
            if (string.IsNullOrEmpty(firebaseUid))
            {
                return;
            }

            // Only the most recent request is remembered. For example, if rider A is selected and
            // then rider B, A's late reply fails the check below and is dropped.
            selectedUserFirebaseUid = firebaseUid;
            var avatarSetup = await avatarInfoManager.GetAnyUserAvatarSetupAsync(firebaseUid);
            
            if (IsDestroyed)
            {
                return;
            }
            
            if (avatarSetup != null && selectedUserFirebaseUid == firebaseUid)
            {
                await screen.ShowUserSetup(avatarSetup);
            }
        }

        string userNameFilter = string.Empty;

        private void UpdateRacerList()
        {
            if (riders == null)
            {
                return;
            }

            var filteredRiders = riders;
            // Matching is a case-insensitive substring test on UserName. An empty or
            // whitespace-only filter shows every rider.
            if (!string.IsNullOrWhiteSpace(userNameFilter))
            {
                filteredRiders = filteredRiders.Where(a => a.UserName.ToLower().Contains(userNameFilter.ToLower())).ToList();
            }

            // Sorting descending on a bool puts true first, so the leader stays on top. ThenBy
            // only orders the remaining riders, whichever direction is chosen.
            var sorted = filteredRiders.OrderByDescending(r => r.FirebaseUid == RacersListViewController.GroupRideLeaderFirebaseUid);
            if (orderType == RacersOrderType.Ftp)
            {
                sorted = orderDirection == RacersOrderDirection.Ascending
                    ? sorted.ThenBy(r => r.Ftp)
                    : sorted.ThenByDescending(r => r.Ftp);
            }
            else
            {
                sorted = orderDirection == RacersOrderDirection.Ascending
                    ? sorted.ThenBy(r => r.UserName)
                    : sorted.ThenByDescending(r => r.UserName);
            }

            // The sorted sequence is passed on without being materialised here, and SetItems
            // enumerates it into the new data source's list.
            RacersListViewController.SetItems(sorted);
        }
    }
}
