/*
 * Shows a live, scrolling window of the riders around the followed rider on the ride screen, with
 * an optional friends-only filter and, in races, the followed rider's position and a smoothed time
 * gap to the leader. Init stores the resolver and registers SparseUpdate to run every 250 ms. Each
 * pass picks the riders to show, updates or creates one row item per rider, detaches stale rows
 * into a bounded pool, and reorders the visual children to match. MockInit switches the widget
 * into a static preview for the customization screen. From then on, live updates stop and fake
 * rows are rebuilt whenever the layout changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UIElements;
using Caliburn.Micro;
using NLog;
using Sydenor.Backend.Career;
using Sydenor.Backend.Career.Model;
using Sydenor.Backend.DeviceSet;
using Sydenor.Backend.Friend;
using Sydenor.Backend.Friend.Model;
using Sydenor.Backend.Kudos;
using Sydenor.Backend.Route.Detail;
using Sydenor.Backend.Route.VirtualPartner;
using Sydenor.Backend.Training;
using Sydenor.Backend.Training.Customization;
using Sydenor.Backend.Training.Riders;
using Sydenor.Backend.Training.Riders.Settings;
using Sydenor.Backend.Translation;
using Sydenor.Backend.User;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Training.Customization;
using Sydenor.Backend.Multiplayer;
using Sydenor.UI.UIToolkit.Training.NearbyRiders.Customization;

namespace Sydenor.UI.UIToolkit.Training.NearbyRiders
{
	public class NearbyRidersWidget : UitkTemplateScript, ITrainingScreenWidget, ICustomizableEditation, ICustomizableVisibility, ICustomizableAffected, ICustomizableMock, IHandle<KudosReceivedMessage>
	{
		/// <summary>
		/// Sentinel leader uid; leader lookups compare it against rider FirebaseUid, so normally no
		/// rider is marked as leader until Init supplies a real uid.
		/// </summary>
		const string LeaderNotSetFirebaseUid = "leader-not-set";
		/// <summary>
		/// Fixed row height used to work out how many rows fit in the available space.
		/// </summary>
		const float RiderItemHeight = 60f;
		const int MaxDisplayLimit = 11;
		/// <summary>
		/// Minimum speed passed to the leader-gap estimate when no rider has finished yet.
		/// </summary>
		const float MinGapSpeedMps = 0.5f;
		/// <summary>
		/// Exponential smoothing weight: with a previous gap of 10 s and a new raw gap of 20 s, the
		/// shown gap becomes 10 + 0.3 × 10 = 13 s.
		/// </summary>
		const float GapSmoothingFactor = 0.3f;

		readonly IUserSettingsManager userSettingsManager;
		readonly IRideScreenCustomizationManager customizationManager;
		readonly CareerManager careerManager;
		readonly DeviceSetManager deviceSetManager;
		readonly VisualTreeAsset riderTemplate;
		readonly Label titleLabel;
		readonly Button friendsButton;
		readonly Label friendsButtonLabel;
		readonly VisualElement raceLine;
		readonly Label riderPositionLabel;
		readonly Label riderCountLabel;
		readonly VisualElement gapContainer;
		readonly Label gapValueLabel;
		readonly VisualElement outerList;
		readonly VisualElement list;
		readonly VisualElement nearbyRidersSpacer;

		/// <summary>
		/// Rows currently attached to the list; after SortRiders their order matches the visual
		/// child order.
		/// </summary>
		readonly List<NearbyRiderListItem> riderItems = new();
		/// <summary>
		/// Detached rows kept for reuse, trimmed to the current display limit after each update.
		/// </summary>
		readonly Stack<NearbyRiderListItem> riderItemsPool = new();
		/// <summary>
		/// Scratch list rebuilt on every update by UpdateRidersToDisplay.
		/// </summary>
		readonly List<IRouteRider> ridersToDisplay = new();
		/// <summary>
		/// Stays null until Init receives a friend list, in which case IsFriend is false for
		/// everyone; Init only replaces it when friends are given.
		/// </summary>
		HashSet<string>? currentUserFriendIds;
		RidersUpdateResolver? updateResolver;
		readonly Action<int>? riderClicked;
		/// <summary>
		/// -1 until SetRider is called; then the leader stands in as the window's centre.
		/// </summary>
		int followedRiderId = -1;
		string leaderFirebaseUid = LeaderNotSetFirebaseUid;
		RideScreenVariant rideScreenVariant;
		bool raceMode;
		bool isRace;
		bool mockMode;
		bool showOnlyFriends;
		/// <summary>
		/// Null means no gap has been shown since the last reset, which changes how a missing raw
		/// gap is handled.
		/// </summary>
		double? smoothedGapSeconds;
		Func<IReadOnlyList<UserEventFinishResult>>? eventFinishResultsProvider;
		/// <summary>
		/// Kept so a repeated MockReloadRiders can unregister the previous handler.
		/// </summary>
		EventCallback<GeometryChangedEvent>? mockGeometryChangedCallback;

		public OtherRidersPowerUnit OtherRidersPowerUnit => customizationManager.GetNearbyRidersWidget(rideScreenVariant).IndicatorUnit;
		string? ICustomizableVisibility.WidgetDisabledMessage => I18n.Get("CustomizationScreenNearbyListHidden");

		/// <summary>
		/// Rows that fit in the list plus the optional spacer: an outer list 300 px tall and a
		/// spacer 60 px tall give 360 / 60 = 6 rows. The result is clamped to 1..11, so at least
		/// one row shows even before layout.
		/// </summary>
		int RiderDisplayLimit
		{
			get
			{
				var mainContainerHeight = outerList.resolvedStyle.height;
				var spacerHeight = nearbyRidersSpacer?.resolvedStyle?.height ?? 0f;
				var fullHeight = mainContainerHeight + spacerHeight;
				var limit = Mathf.FloorToInt(fullHeight / RiderItemHeight);
				return Mathf.Clamp(limit, 1, MaxDisplayLimit);
			}
		}

		/// <summary>
		/// Looks up every required element up front with AssertQ. The list's first child serves as
		/// the row template, so the markup must contain one sample row.
		/// </summary>
		public NearbyRidersWidget(VisualElement root, Action<int>? onRiderClick = null) : base(root)
		{
			riderClicked = onRiderClick;
			userSettingsManager = IoC.Get<IUserSettingsManager>();
			customizationManager = IoC.Get<IRideScreenCustomizationManager>();
			careerManager = IoC.Get<CareerManager>();
			deviceSetManager = IoC.Get<DeviceSetManager>();

			var common = root.AssertQ("CommonLine");

			titleLabel = common.AssertQ<Label>("Title");
			friendsButton = common.AssertQ<Button>("FriendsButton");
			friendsButtonLabel = friendsButton.AssertQ<Label>();

			raceLine = root.AssertQ("RaceLine");
			riderPositionLabel = raceLine.AssertQ<Label>("RiderPosition");
			riderCountLabel = raceLine.AssertQ<Label>("TotalRiders");
			gapContainer = raceLine.AssertQ("Gap");
			gapValueLabel = gapContainer.AssertQ<Label>("Value");

			outerList = root.AssertQ("OuterList");
			list = outerList.AssertQ("List");
			// The spacer is optional and found by class in the parent; when absent it adds zero
			// height to the limit.
			nearbyRidersSpacer = root.parent?.Q(null, "nearby-riders-spacer");

			// Must run before Init or MockInit clears the list, since it reads the template from
			// the sample row.
			riderTemplate = list.Children().First().GetTemplate();

			friendsButton.Clicked(() =>
			{
				// Toggling the filter refreshes at once instead of waiting for the next 250 ms
				// tick.
				showOnlyFriends = !showOnlyFriends;
				SparseUpdate();
			});
		}

		/// <summary>
		/// Resets rows, gap state and the resolver's first-passage data, then starts periodic
		/// updates. The friends button stays hidden until an update finds friends among the riders.
		/// </summary>
		public void Init(RideScreenVariant variant, RidersUpdateResolver resolver, IReadOnlyList<FriendData>? friends, bool isRaceOrGr, string? leaderFirebaseUidToSet = null, bool isRace = false, Func<IReadOnlyList<UserEventFinishResult>>? eventFinishResultsProvider = null)
		{
			raceMode = isRaceOrGr;
			this.isRace = isRace;
			this.eventFinishResultsProvider = eventFinishResultsProvider;
			rideScreenVariant = variant;
			riderItems.Clear();
			list.Clear();
			// The race line appears for races and group rides. The gap inside it stays hidden
			// until UpdateGapToLeader shows it, and that only happens for races.
			raceLine.SetDisplay(isRaceOrGr);
			gapContainer.SetDisplay(false);
			smoothedGapSeconds = null;
			resolver?.ResetFirstPassageData();
			friendsButton.SetDisplay(false);

			if (friends is not null)
			{
				currentUserFriendIds = new HashSet<string>(friends.Select((x) => x.FirebaseUid));
			}
			leaderFirebaseUid = leaderFirebaseUidToSet ?? LeaderNotSetFirebaseUid;
			updateResolver = resolver;
			RegisterUpdateFunc(SparseUpdate, TimeSpan.FromMilliseconds(250));
		}

		/// <summary>
		/// A null rider is ignored and keeps the previous followed id.
		/// </summary>
		public void SetRider(SydenorRider rider)
		{
			if (rider is null)
			{
				return;
			}
			followedRiderId = rider.Id;
			SparseUpdate();
		}

		bool ICustomizableVisibility.GetWidgetVisibility()
		{
			return customizationManager.GetNearbyRidersWidget(rideScreenVariant).WidgetVisibility;
		}

		void ICustomizableVisibility.SetWidgetVisibility(bool value)
		{
			customizationManager.SetNearbyRidersWidget(rideScreenVariant, (x) =>
			{
				x.WidgetVisibility = value;
			});
		}

		/// <returns>Maximum number of riders to display.</returns>
		int UpdateRidersToDisplay()
		{
			ridersToDisplay.Clear();

			// Priority riders are ignored while the friends filter is on, so the filter works on
			// the full sorted list.
			var sorted = updateResolver!.CanUsePriorityRiders && !showOnlyFriends ? updateResolver.PriorityRiders.ToList() : updateResolver.SortedRiders.ToList();
			var limit = RiderDisplayLimit;
			// Both lookups happen before finished and hidden riders are removed. If the followed
			// rider is filtered out below, IndexOf returns -1 and the window starts at the top.
			var followedRider = sorted.FirstOrDefault(x => x.Id == followedRiderId);
			var leader = sorted.FirstOrDefault(x => x.FirebaseUid == leaderFirebaseUid);
			followedRider ??= leader;

			sorted = sorted.Where(x => !x.IsAtFinish && !x.HiddenInRiderListViews).ToList();

			if (showOnlyFriends)
			{
				// The followed rider and the leader survive the friends filter even when they are
				// not friends.
				sorted = sorted.Where(x => x == followedRider || x == leader || IsFriend(x)).ToList();
			}

			if (followedRider is null)
			{
				ridersToDisplay.AddRange(sorted.Take(limit));
				return limit;
			}
			else
			{
				var index = Mathf.Clamp(sorted.IndexOf(followedRider) - limit / 2, 0, sorted.Count - 1);
				if (index + limit > sorted.Count)
				{
					index = Mathf.Clamp(sorted.Count - limit, 0, sorted.Count - 1);
				}

				ridersToDisplay.AddRange(sorted.Skip(index).Take(limit));

				// Keeps the leader visible by overwriting the first or last slot, depending on
				// which side of the window the leader sorts to. A leader removed by the filters is
				// not inserted.
				if (leader != null && !ridersToDisplay.Contains(leader))
				{
					if (!sorted.Contains(leader)) return limit;

					var idx = sorted.IndexOf(leader);
					if (idx < index)
						ridersToDisplay[0] = leader;
					else
						ridersToDisplay[^1] = leader;
				}

				return limit;
			}
		}

		/// <summary>
		/// Does nothing in mock mode, before Init, or while the widget is hidden. The window is
		/// re-sorted after selection because the leader may have replaced an edge slot.
		/// </summary>
		void SparseUpdate()
		{
			if (mockMode) return;
			if (updateResolver is null) return;
			if (!GetDisplay()) return;

			var limit = UpdateRidersToDisplay();
			RidersUpdateResolver.SortRiders(ridersToDisplay);

			// The followed rider is looked up in the unfiltered list, so a finished or hidden
			// followed rider still anchors the distances and the race position.
			var o = updateResolver!.SortedRiders.FirstOrDefault(x => x.Id == followedRiderId);
			var count = updateResolver.SortedRiders.Count(x => !x.HiddenInRiderListViews);
			titleLabel.text = raceMode ?
				I18n.Get("RideScreenPositionInRaceLabel").ToUpper() :
				I18n.Get("RideScreenNumberOfRiders", count).ToUpper();

			var friendCount = updateResolver.SortedRiders.Count(x => IsFriend(x) && !x.HiddenInRiderListViews);

			// When the filter is on but no friends remain, the filter is cleared and the update
			// runs again. The second pass has the filter off, so it cannot recurse further.
			if (friendCount <= 0)
			{
				// if the user filtered by friends and there are no friends, never shows that view
				if (showOnlyFriends)
				{
					showOnlyFriends = false;
					SparseUpdate();
					return;
				}

				friendsButton.SetDisplay(false);
			}
			else
			{
				friendsButton.SetDisplay(true);
				friendsButtonLabel.text = I18n.Get("RideScreenNumberOfFriends", friendCount).ToUpper();
				friendsButton.EnableInClassList("toggled", showOnlyFriends);
			}

			if (raceMode)
			{
				// NetRank is zero-based, so rank 0 shows as 1; a missing rider or a negative rank
				// shows a dash.
				riderPositionLabel.text = o is not null && o.NetRank >= 0 ? (o.NetRank + 1).ToString() : "-";
				riderCountLabel.text = string.Format("/ {0}", updateResolver.NetRankRiderCount);
				UpdateGapToLeader(o);
			}

			// Every row is marked stale. Rows not reached by AddOrUpdateRiderItem in the loop
			// below keep a negative order and are removed afterwards.
			foreach (var item in riderItems)
			{
				item.DisplayOrder = -1;
			}

			for (int i = 0; i < ridersToDisplay.Count; i++)
			{
				var rider = ridersToDisplay[i];
				var careerLevel = GetRiderLevel(rider);
				// Positive when the rider is behind the followed rider: followed at 1000 and rider
				// at 950 give 50.
				var distanceDifference = (o?.RouteDistance ?? 0) - rider.RouteDistance;

				// Flags accumulate, so a friend who is also the leader carries both the Leader and
				// Friend styles.
				VisualRiderType visualType = VisualRiderType.None;
				if (rider.Id == followedRiderId) visualType |= VisualRiderType.Followed;
				if (rider.FirebaseUid == leaderFirebaseUid) visualType |= VisualRiderType.Leader;
				if (rider is VirtualRider { RiderType: VirtualRiderType.MyPersonalBest }) visualType |= VisualRiderType.Pr;
				if (rider is VirtualRider { RiderType: VirtualRiderType.VirtualLeader }) visualType |= VisualRiderType.Virtual;
				if (IsFriend(rider)) visualType |= VisualRiderType.Friend;
				if (rider is GhostRider) visualType |= VisualRiderType.Ghost;
				if (rider is PacePartnerRider) visualType |= VisualRiderType.PacePartner;
				if (rider is TutorialRider) visualType |= VisualRiderType.TutorialRider;

				if (rider is SegmentRider segmentRider)
				{
					// Segment riders add effort-type flags and then segment-type flags on top of
					// the generic checks above.
					visualType = visualType | segmentRider.EffortType switch
					{
						SoldeTia.Bff.Model.Response.RouteSegmentEffortType.Pr => VisualRiderType.Pr | VisualRiderType.SegmentChallenger,
						SoldeTia.Bff.Model.Response.RouteSegmentEffortType.Qom => VisualRiderType.SegmentQom,
						SoldeTia.Bff.Model.Response.RouteSegmentEffortType.Kom => VisualRiderType.SegmentKom,
						SoldeTia.Bff.Model.Response.RouteSegmentEffortType.BeatMe => VisualRiderType.Virtual | VisualRiderType.SegmentChallenger,
						_ => VisualRiderType.Virtual | VisualRiderType.SegmentUser
					};

					visualType = visualType | segmentRider.SegmentType switch
					{
						SoldeTia.Bff.Model.Response.RouteSegmentType.Climb => VisualRiderType.SegmentClimb,
						SoldeTia.Bff.Model.Response.RouteSegmentType.Sprint => VisualRiderType.SegmentSprint,
						SoldeTia.Bff.Model.Response.RouteSegmentType.Rolling => VisualRiderType.SegmentRolling,
						_ => VisualRiderType.None
					};
				}

				// Defaults for riders that are neither networked nor the main rider.
				var realityLevel = 1f;
				var trainerType = NetRiderTrainerType.SmartTrainer;

				if (rider is NetRider netRider)
				{
					realityLevel = (float)netRider.RealityLevel;
					trainerType = netRider.TrainerType;
				}
				else if (rider.Id == updateResolver.MainRiderId && rider is RouteRider mainRider)
				{
					realityLevel = (float)mainRider.RealityLevel;
					// The main rider's trainer type comes from the local bike device set rather
					// than from network data.
					trainerType = deviceSetManager.BikeDeviceSet.ToTrainerType().ToNetRiderTrainerType();
				}

				AddOrUpdateRiderItem(rider, i, distanceDifference, visualType, careerLevel, realityLevel, trainerType);
			}

			// Iterates over a copy because RemoveRiderItem changes riderItems. Stale rows are
			// pooled only until the pool reaches the limit.
			foreach (var item in riderItems.Where(x => x.DisplayOrder < 0).ToList())
			{
				if (riderItemsPool.Count < limit)
				{
					riderItemsPool.Push(item);
				}
				RemoveRiderItem(item);
			}

			// Shrinks the pool when the display limit has dropped since earlier updates.
			while (riderItemsPool.Count > limit)
			{
				riderItemsPool.Pop();
			}

			SortRiders();
		}

		/// <summary>
		/// Only races show a gap, and it is hidden when the followed rider is the rank-0 leader.
		/// When no raw gap can be computed, the last smoothed value stays on screen; the container
		/// is hidden only if no gap has been shown yet.
		/// </summary>
		void UpdateGapToLeader(IRouteRider? followedRider)
		{
			if (!isRace)
			{
				smoothedGapSeconds = null;
				gapContainer.SetDisplay(false);
				return;
			}

			var leader = updateResolver!.SortedRiders.FirstOrDefault(r => r.NetRank == 0);
			if (leader is not null && followedRider is not null && leader == followedRider)
			{
				smoothedGapSeconds = null;
				gapContainer.SetDisplay(false);
				return;
			}

			var rawGap = CalculateGapSeconds(followedRider, leader);

			if (rawGap is null)
			{
				if (smoothedGapSeconds is null)
					gapContainer.SetDisplay(false);
				return;
			}

			var previous = smoothedGapSeconds ?? rawGap.Value;
			smoothedGapSeconds = previous + GapSmoothingFactor * (rawGap.Value - previous);

			var gap = TimeSpan.FromSeconds(smoothedGapSeconds.Value);
			// Formats the hours component plus minutes, seconds and tenths: a gap of 83.4 s shows
			// as "+0:01:23.4".
			gapValueLabel.text = string.Format("+{0:h\\:mm\\:ss\\.f}", gap);
			gapContainer.SetDisplay(true);
		}

		/// <summary>
		/// Uses the event's finish results first for a finished rider. Once any ranked rider has
		/// finished, it measures against the front runner's time at the same route distance.
		/// Otherwise it estimates from the leader's position.
		/// </summary>
		double? CalculateGapSeconds(IRouteRider? rider, IRouteRider? leader)
		{
			if (rider is { IsAtFinish: true })
			{
				var finishGap = AuthoritativeFinishGapSeconds(rider);
				if (finishGap.HasValue)
					return finishGap;
			}

			var raceInProgress = updateResolver!.SortedRiders.Any(r => r.NetRank >= 0 && r.IsAtFinish);

			if (raceInProgress && rider is not null)
			{
				var frontTime = updateResolver.FrontTimeAtDistance(rider.RouteDistance);
				return RaceGapCalculator.SecondsBehindFront(rider, frontTime);
			}

			return RaceGapCalculator.EstimateSecondsBehindLeader(rider, leader, MinGapSpeedMps);
		}

		/// <summary>
		/// Finds the rider's own result and the fastest result in a single pass. With 1:02:10
		/// against a fastest time of 1:00:00, the gap is 130 s. A zero gap, as for the winner,
		/// returns null so the caller falls back to the other methods.
		/// </summary>
		double? AuthoritativeFinishGapSeconds(IRouteRider rider)
		{
			var results = eventFinishResultsProvider?.Invoke();
			if (results is null || results.Count == 0)
				return null;

			UserEventFinishResult? myResult = null;
			UserEventFinishResult? fastest = null;

			foreach (var result in results)
			{
				if (result.FirebaseUid == rider.FirebaseUid)
					myResult = result;

				if (fastest is null || result.Time < fastest.Time)
					fastest = result;
			}

			if (myResult is null || fastest is null)
				return null;

			var gap = (myResult.Time - fastest.Time).TotalSeconds;
			return gap > 0 ? gap : null;
		}

		/// <summary>
		/// Reuses the row already bound to this rider id, otherwise takes one from the pool,
		/// otherwise clones the template. Pooled and new rows are appended to the list and ordered
		/// later by SortRiders.
		/// </summary>
		void AddOrUpdateRiderItem(IRouteRider rider, int order, double distanceDifference, VisualRiderType visualType, CareerLevelViewModel? careerLevel, float realityLevel, NetRiderTrainerType trainerType)
		{
			var item = riderItems.FirstOrDefault(r => r.Rider.Id == rider.Id);
			if (item is not null)
			{
				item.UpdateRider(rider, OtherRidersPowerUnit, order, distanceDifference, visualType, careerLevel, realityLevel, trainerType, rideScreenVariant);
				return;
			}

			if (riderItemsPool.Count > 0)
			{
				item = riderItemsPool.Pop();
				item.UpdateRider(rider, OtherRidersPowerUnit, order, distanceDifference, visualType, careerLevel, realityLevel, trainerType, rideScreenVariant);
				riderItems.Add(item);
				list.Add(item.Root);
				return;
			}
			else
			{
				var root = (VisualElement)riderTemplate.CloneTree();
				// Stops rows from shrinking when more rows than fit are present.
				root.style.flexShrink = 0;
				item = new NearbyRiderListItem(root, rider, OtherRidersPowerUnit, order, distanceDifference, visualType, careerLevel, riderClicked, realityLevel, trainerType, rideScreenVariant);
				riderItems.Add(item);
				list.Add(item.Root);
			}
		}

		/// <summary>
		/// Resets the kudos animation before detaching, so a pooled row does not carry a running
		/// animation to its next rider.
		/// </summary>
		void RemoveRiderItem(NearbyRiderListItem item)
		{
			if (item is null)
			{
				return;
			}
			item.ResetKudosAnimation();
			item.Root.RemoveFromHierarchy();
			riderItems.Remove(item);
		}

		/// <summary>
		/// Writes each row's sorted index into its root's userData and compares it with the list's
		/// current child order. The hierarchy is re-sorted only when some position differs, and the
		/// sort comparer depends on every list child holding an int in userData.
		/// </summary>
		void SortRiders()
		{
			riderItems.Sort((a, b) => a.DisplayOrder.CompareTo(b.DisplayOrder));

			var changed = false;
			for (int i = 0; i < riderItems.Count; i++)
			{
				riderItems[i].Root.userData = i;
				if (list.ElementAt(i) != riderItems[i].Root)
				{
					changed = true;
				}
			}

			// Avoiding GetProperty makes the method 5-6 times faster
			if (changed)
			{
				list.Sort((l, r) =>
				{
					var lv = (int)l.userData;
					var rv = (int)r.userData;
					return lv.CompareTo(rv);
				});
			}
		}

		CareerLevelViewModel? GetRiderLevel(IRider rider)
		{
			return careerManager.GetLeveViewModelByIndex(rider.CareerLevelIndex);
		}

		bool IsFriend(IRider rider)
		{
			return currentUserFriendIds is not null && currentUserFriendIds.Contains(rider.FirebaseUid);
		}

		void ICustomizableEditation.OnCustomizeEdit()
		{
			// The customize screen's callback re-runs MockInit, so the preview reflects changed
			// settings.
			var screen = UitkScreensManager.Instance.InstantiateScreen<NearbyRidersWidgetCustomizeScreen>();
			screen.Init(rideScreenVariant, () =>
			{
				((ICustomizableMock)this).MockInit(rideScreenVariant);
			});
			Screens.Push(screen);
		}

		void ICustomizableEditation.OnCustomizeReset()
		{
			customizationManager.SetNearbyRidersWidget(rideScreenVariant, (x) =>
			{
				// Resetting only restores the indicator unit to power per weight; visibility is
				// left unchanged.
				x.IndicatorUnit = OtherRidersPowerUnit.PowerPerWeight;
			});
		}

		void ICustomizableAffected.OnCustomizeUpdate()
		{
			SparseUpdate();
		}

		void IHandle<KudosReceivedMessage>.Handle(KudosReceivedMessage kudosReceivedMessage)
		{
			if (!userSettingsManager.GetLocalSettings().KudosEnabled)
			{
				return;
			}

			// Only rows currently shown can signal kudos, and only when the row holds a networked
			// or real rider whose uid matches the sender.
			var rider = riderItems.FirstOrDefault(r =>
			{
				if (r.Rider.FirebaseUid == kudosReceivedMessage.SenderFirebaseUid && r.Rider is NetRider or RealRider)
				{
					return true;
				}
				return false;
			});

			rider?.SignalKudos(kudosReceivedMessage.Type);
		}

		void ICustomizableMock.MockInit(RideScreenVariant variant)
		{
			// Nothing in this class clears mockMode, so SparseUpdate stays inert for this instance
			// afterwards, and the resolver is dropped.
			mockMode = true;
			rideScreenVariant = variant;
			riderItems.Clear();
			list.Clear();
			updateResolver = null;

			raceLine.SetDisplay(false);

			friendsButton.SetDisplay(true);
			friendsButtonLabel.text = I18n.Get("RideScreenNumberOfFriends", 2).ToUpper();
			// The preview button shows a fixed count of two friends and ignores clicks.
			friendsButton.pickingMode = PickingMode.Ignore;

			titleLabel.text = I18n.Get("RideScreenNumberOfRiders", 17).ToUpper();
			titleLabel.SetDisplay(true);

			MockReloadRiders();
		}

		/// <summary>
		/// Registers a layout handler so the fake rows are rebuilt whenever the widget's size
		/// changes, which keeps the row count in line with RiderDisplayLimit.
		/// </summary>
		public void MockReloadRiders(int? maxRiders = default)
		{
			// Unregistering old callback to avoid multiple registrations (in case if user clicks on the power unit toggle multiple times while in edit mode)
			if (mockGeometryChangedCallback is not null)
			{
				Root.UnregisterCallback<GeometryChangedEvent>(mockGeometryChangedCallback);
			}
			mockGeometryChangedCallback = e => MockReload();
			Root.RegisterCallback<GeometryChangedEvent>(mockGeometryChangedCallback);
			MockReload();

			void MockReload()
			{
				// Removes every row without pooling it, iterating over a copy because removal
				// changes riderItems.
				riderItems.ToList().ForEach(RemoveRiderItem);

				var limit = maxRiders ?? RiderDisplayLimit;

				// With a limit of 5, the middle index is 2. Rows 0 and 1 get −562 and −43, row 2
				// is the followed rider at 0, and rows 3 and 4 get 2 and 1150.
				var middleRiderIndex = limit / 2;
				var distances = new[] { 0f, 43, 562, 618, 1172, 1311, 1523, 1685, 1688 };
				var deviations = new[] { 0f, 2, 1150, 1382, 1390, 1420, 1421, 1800, 2500 };
				for (int i = 0; i < limit; i++)
				{
					var rider = new NearbyRidersListMockRider(i, i == middleRiderIndex);
					if (i < middleRiderIndex)
					{
						AddOrUpdateRiderItem(rider, i, -distances[middleRiderIndex - i], VisualRiderType.None, GetRiderLevel(rider), 1f, NetRiderTrainerType.SmartTrainer);
					}
					else if (i == middleRiderIndex)
					{
						AddOrUpdateRiderItem(rider, i, 0, VisualRiderType.Followed, GetRiderLevel(rider), 1f, NetRiderTrainerType.SmartTrainer);
					}
					else
					{
						AddOrUpdateRiderItem(rider, i, deviations[i - middleRiderIndex], VisualRiderType.None, GetRiderLevel(rider), 1f, NetRiderTrainerType.SmartTrainer);
					}
				}
			}
		}
	}
}
