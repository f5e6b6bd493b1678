/*
 * Fills one segment result card with the segment's icon, name, climb category, distance, elevation
 * and, for climbs only, grade, plus the rider's own time and placement when the result is valid.
 * SetLeaderboards merges the current effort into copies of the overall and friends leaderboards by
 * time, marks the leader as Kom or Qom when the rider is fastest, and adds the rider's PR to the
 * friends list. Rows are cloned from the ResultEntry template into two columns of up to three.
 */
using System;
using JetBrains.Annotations;
using Sydenor.Backend.User;
using Sydenor.Backend.Route.RouteSegments.Model;
using Sydenor.Backend.Training.Route.RouteSegments;
using Sydenor.Backend.Utils;
using Sydenor.UI.RouteSegments;
using Sydenor.UI.UIToolkit.Common.Elements.Tiles.Parts;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using PeldaRia.Utils.Formatters;
using Sydenor.UI.UIToolkit.Common.Elements.Image;
using Sydenor.UI.UIToolkit.Common.Elements;
using Unity.VisualScripting;
using UnityEngine;
using UnityEngine.UIElements;
using SoldeTia.Bff.Model.Response;
using System.Collections.Generic;


namespace Sydenor.UI.UIToolkit.ActivitySummary.RouteSegments
{
	using TimeFormat = Sydenor.Backend.Utils.TimeFormat;
	using TimeFormatter = Sydenor.Backend.Utils.TimeFormatter;
	public class SegmentResultsLeaderboard : UitkTemplateScript
	{
		private const string InvalidValue = "-";
		
		private readonly VisualTreeAsset resultEntryTemplate;

		public SegmentResultsLeaderboard([NotNull] VisualElement root, [NotNull] RouteSegmentResult resultData, Action<string> showFullLeaderboardAction) : base(root)
		{
			var header = root.AssertQ("Header");
			header.AssertQ<Image>("Icon").vectorImage = Resources.Load<VectorImage>(RouteSegmentResources.GetIconPath(resultData.Segment.Type));
			
			var title = root.AssertQ<Label>("TitleLabel");
			title.text = resultData.Segment.Name;

			root.AssertQ<Label>("ClimbCategory").SetTextOrHide(resultData.Segment.ClimbCategory);

			var distance = root.AssertQ("Distance");
			distance.AssertQ<Label>("Value").text = Units.FormatDistance(resultData.Segment.DistanceMeters, UnitSystem);
			
			var elevation = root.AssertQ("Elevation");
			elevation.AssertQ<Label>("Value").text = Units.FormatClimb(resultData.Segment.ElevationMeters, UnitSystem);
			
			var grade = root.AssertQ("Grade");
			grade.SetDisplay(resultData.Segment.Type == RouteSegmentType.Climb);
			grade.AssertQ<Label>("Value").text = Units.FormatSlope(resultData.Segment.AverageGrade);

			var myResultSection = root.AssertQ("MyResult");
			
			// An invalid result hides only this section; the leaderboards below still get the
			// current effort inserted.
			if (!resultData.IsValid)
			{
				myResultSection.SetDisplay(false);
			}
			else
			{
				myResultSection.AssertQ<RemoteImage>("ProfileImage").Url = resultData.ProfileImageUrl;
				myResultSection.AssertQ<Label>("Name").text = resultData.Username;

				var time = myResultSection.AssertQ("Time");
				time.AssertQ<Label>("Value").text = TimeFormatter.Format(resultData.Time, TimeFormat.HoursMinutesSeconds);

				var placement = myResultSection.AssertQ("Placement");
				placement.AssertQ<Label>("MyPlace").text = resultData.ExpectedResult.Position > 0 ? resultData.ExpectedResult.Position.ToString() : "-";
				placement.AssertQ<Label>("Total").text   = $"/ {resultData.ExpectedResult.TotalCount}";
			}

			root.AssertQ<Button>("FullLeaderboardButton").Clicked(() => showFullLeaderboardAction?.Invoke(resultData.Segment.Id));
			// Navigation submit on the background does the same as the button, and a null action
			// makes both do nothing.
			root.AssertQ("SegmentResultsBackground").RegisterCallback<NavigationSubmitEvent>(_ => showFullLeaderboardAction?.Invoke(resultData.Segment.Id));
			
			resultEntryTemplate = root.AssertQ("ResultEntry").GetTemplate();

			SetLeaderboards(resultData);
		}

		private void SetLeaderboards(RouteSegmentResult resultData)
		{
			var myResult = new RouteSegmentLeaderboardEntry(null, resultData.Time, resultData.Username, resultData.ProfileImageUrl, RouteSegmentEffortType.User);
			var expectedResult = resultData.ExpectedResult;

			var leaderboardTitle = Root.AssertQ<Label>("LeaderboardTitle");
			var friendsLeaderboardTitle = Root.AssertQ<Label>("FriendsLeaderboardTitle");
			var firstColumn = Root.AssertQ("FirstColumnResultsBox");
			var secondColumn = Root.AssertQ("SecondColumnResultsBox");

			leaderboardTitle.text = expectedResult.LeaderboardTitle;

			// Copied so the inserts below leave the result data's lists untouched.
			var leaderboard = new List<RouteSegmentLeaderboardEntry>(expectedResult.Leaderboard);

			if (!resultData.OvercomeBest)
			{
				// When OvercomeBest is false, every entry with the rider's name is dropped before
				// the current effort goes in.
				leaderboard.RemoveAll(e => e.Name == myResult.Name);
			}

			// The effort goes before the first slower time, so an ascending list stays ascending
			// and equal times stay ahead of it: 300, 320, 350 with 310 gives index 1 and 300, 310,
			// 320, 350; slower than all gives -1 and an append.
			var index = leaderboard.FindIndex(e => myResult.TimeInSeconds < e.TimeInSeconds);

			if (index < 0)
			{
				leaderboard.Add(myResult);
			}
			else
			{
				leaderboard.Insert(index, myResult);
			}

			// Index 0 means the effort is fastest, and an empty source list means it is the only
			// entry; first place becomes Kom for male riders and Qom otherwise, and any second
			// place is rebuilt with the default effort type.
			if (index == 0 || expectedResult.Leaderboard.Count == 0)
			{
				var trackRecord = leaderboard[0];
				leaderboard[0] = new RouteSegmentLeaderboardEntry(trackRecord.FirebaseUid, trackRecord.TimeInSeconds, trackRecord.Name, trackRecord.ProfileImageUrl, resultData.RiderGender == UserGender.Male ? RouteSegmentEffortType.Kom : RouteSegmentEffortType.Qom);
				if (leaderboard.Count > 1)
				{
					var mySecond = leaderboard[1];
					leaderboard[1] = new RouteSegmentLeaderboardEntry(mySecond.FirebaseUid, mySecond.TimeInSeconds, mySecond.Name, mySecond.ProfileImageUrl, default);
				}
			}

			var friendsLeaderboard = new List<RouteSegmentLeaderboardEntry>(expectedResult.FriendsLeaderboard);

			index = friendsLeaderboard.FindIndex(e => myResult.TimeInSeconds < e.TimeInSeconds);

			if (index < 0)
			{
				friendsLeaderboard.Add(myResult);
			}
			else
			{
				friendsLeaderboard.Insert(index, myResult);
			}

			// A PR time above zero is added as its own Pr entry, placed by the same
			// first-slower-time rule.
			if (resultData.TimePr > 0.0)
			{
				var timePrEffort = new RouteSegmentLeaderboardEntry(null, resultData.TimePr, resultData.Username, resultData.ProfileImageUrl, RouteSegmentEffortType.Pr);
				index = friendsLeaderboard.FindIndex(e => resultData.TimePr < e.TimeInSeconds);

				if (index < 0)
				{
					friendsLeaderboard.Add(timePrEffort);
				}
				else
				{
					friendsLeaderboard.Insert(index, timePrEffort);
				}
			}
			
			firstColumn.Clear();
			AddEntriesToColumn(firstColumn, leaderboard, 0, 3, false, myResult);
			
			secondColumn.Clear();
			// With no friends' entries, the friends column falls back to places
			// 4 to 6 of the overall list.
			var hasFriends = expectedResult.FriendsLeaderboard.Count > 0;
			friendsLeaderboardTitle.SetVisible(hasFriends);

			if (!hasFriends)
			{
				AddEntriesToColumn(secondColumn, leaderboard, 3, 6, false, myResult);
				return;
			}

			friendsLeaderboardTitle.text = expectedResult.FriendsLeaderboardTitle;

			var myIndex = friendsLeaderboard.FindIndex(e => e == myResult);
			var leaderboardCount = friendsLeaderboard.Count;
			// A window of three with the effort in the middle where possible: count 8 and index 5
			// give start 4, so places 5 to 7; index 0 gives start 0; index 7 gives start 5, the
			// last three; fewer than three entries give start 0.
			var startingIndex = Math.Clamp(myIndex - 1, 0, Math.Max(0, leaderboardCount - 3));
			var endIndex = Math.Min(startingIndex+3, leaderboardCount);
			AddEntriesToColumn(secondColumn, friendsLeaderboard, startingIndex, endIndex, true, myResult);
		}

		private void AddEntriesToColumn(VisualElement column, List<RouteSegmentLeaderboardEntry> entries, int start, int end, bool isFriendLeaderboard, RouteSegmentLeaderboardEntry myResult)
		{
			// Only the end is clamped; a start at or past the length adds no rows, so a four-entry
			// overall list puts just place 4 in the second column.
			end = Mathf.Min(entries.Count, end);
			for (var i = start; i < end; i++)
			{
				var entry = entries[i];
				var segmentResultEntry = new SegmentLeaderboardResultEntry(resultEntryTemplate.CloneTree());
				// Ranks come from list positions, so each inserted effort shifts every later rank
				// by one.
				segmentResultEntry.Set(entry, i + 1, isFriendLeaderboard);
		
				if (entry == myResult)
				{
					segmentResultEntry.SetMyResultVisual();
				}
				
				column.Add(segmentResultEntry.Root);
			}
		}
	}
}
