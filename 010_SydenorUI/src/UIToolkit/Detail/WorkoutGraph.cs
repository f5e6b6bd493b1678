/*
 * Draws a workout's power profile as a graph, with a hover highlight for each segment, an info
 * popup and an FTP marker. Set reads the loaded container, works out the FTP and the graph's peak,
 * sets up the rulers and marker, and rebuilds one child element per segment. The draw area paints
 * the whole profile, and each segment element paints its highlight only while it is the hovered
 * one. Mouse hover, focus and blur all go through HighlightSegment and HideSegmentHighlight, which
 * share hoveredSegment. A target-FTP change message reruns Set for 20-minute FTP tests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Caliburn.Micro;
using Sydenor.Backend;
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.ContentProvider.Container;
using Sydenor.Backend.Route.Messages;
using Sydenor.Backend.Utils;
using Sydenor.Backend.Workout;
using Sydenor.Backend.Workout.Model;
using Sydenor.UI.Common;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Common.Graph;
using Sydenor.UI.UIToolkit.Common.Navigation;
using PeldaRia.Utils.Formatters;
using UnityEngine;
using UnityEngine.UIElements;
using Sydenor.UI.Workout.Common;
using Consts = Sydenor.UI.Common.Consts;

namespace Sydenor.UI.UIToolkit.Detail
{
	using TimeFormatter = Sydenor.Backend.Utils.TimeFormatter;
	public class WorkoutGraph: DetailContainerScript, IHandle<TestTargetFtpChangedMessage>
	{
		private readonly HorizontalGraphRuler horizontalRuler;
		private readonly VerticalGraphRuler verticalRuler;
		private readonly VisualElement graphDrawArea;

		private readonly VisualElement hoverInfo;
		private readonly Label hoverInfoZone;
		private readonly Label hoverInfoTarget;
		private readonly Label hoverInfoCadence;
		private readonly Label hoverInfoDuration;

		private readonly VisualElement ftpIndicator;
		private readonly Label ftpIndicatorValue;
		private readonly Button ftpIndicatorButton;

		private readonly IWorkoutManager workoutManager;

		/// <summary>
		/// Segments, weight, FTP and range are kept between Set calls so the paint callbacks and
		/// hover info can use them later.
		/// </summary>
		private IReadOnlyList<WorkoutSegment> segments;
		private float userWeight;
		private int userFtp;
		/// <summary>
		/// The x value is the workout duration and the y value is the peak in watts; both painters
		/// scale against these.
		/// </summary>
		private Vector2 graphRange;

		/// <summary>
		/// Holds the first UserFtp this instance saw, so later Set calls can tell that the FTP has
		/// changed.
		/// </summary>
		private int? initialUserFtp;
		/// <summary>
		/// Once set, this stays true for the life of the instance, and FtpOverride is ignored from
		/// then on.
		/// </summary>
		private bool userManuallyChangedFtp;

		/// <summary>
		/// Chains to the root-only constructor, then fills the graph straight away from the given
		/// container.
		/// </summary>
		public WorkoutGraph(VisualElement root, DetailPageDataGraphContainer<WorkoutChartViewModel> container) : this(root)
		{
			InitContainer(container);
		}

		public WorkoutGraph(VisualElement root) : base(root)
		{
			workoutManager = IoC.Get<IWorkoutManager>();
			// Set runs whenever a matching container is loaded into this script.
			RegisterContainerLoaded<DetailPageDataGraphContainer<WorkoutChartViewModel>>(Set);

			horizontalRuler = root.AssertQ<HorizontalGraphRuler>("HorizontalRuler");
			verticalRuler = root.AssertQ<VerticalGraphRuler>("VerticalRuler");
			graphDrawArea = root.AssertQ("GraphDrawArea");

			hoverInfo = root.AssertQ("HoverInfo");
			hoverInfoZone = hoverInfo.AssertQ<Label>("ZoneLabel");
			hoverInfoTarget = hoverInfo.AssertQ<Label>("TargetLabel");
			hoverInfoCadence = hoverInfo.AssertQ<Label>("CadenceLabel");
			hoverInfoDuration = hoverInfo.AssertQ<Label>("DurationLabel");
			// The popup's width is only known after layout, so it is repositioned each time its
			// geometry changes.
			hoverInfo.RegisterCallback<GeometryChangedEvent>(_ => PositionHoverInfo());

			ftpIndicator = root.AssertQ("FtpIndicator");
			ftpIndicatorValue = ftpIndicator.AssertQ<Label>("Value");
			ftpIndicatorButton = ftpIndicator.AssertQ<Button>("EditFtpButton");

			// The profile is drawn on the draw area itself, under the per-segment highlight
			// elements added in Set.
			graphDrawArea.generateVisualContent += DrawWorkoutGraph;
			graphDrawArea.AddManipulator(new HoverManipulator
			{
				OnHover = OnHover,
				OnLeave = HideSegmentHighlight
			});
		}

		protected override void OnAttach(AttachToPanelEvent evt)
		{
			base.OnAttach(evt);
		}

		public void Set(DetailPageDataGraphContainer<WorkoutChartViewModel> container)
		{
			var workout = container.Data;
			segments = container.Data.Segments ?? new List<WorkoutSegment>();
			userWeight = workout.UserWeight;

			// For example, the first call with UserFtp 250 records 250; a later call with 260 sets
			// the flag, so 260 is used even when an FtpOverride exists.
			if (initialUserFtp != null && workout.UserFtp != initialUserFtp) userManuallyChangedFtp = true;

			initialUserFtp ??= workout.UserFtp;
			// Until a change is seen, an FtpOverride takes precedence over the user's own FTP.
			userFtp = userManuallyChangedFtp ? workout.UserFtp : workout.FtpOverride ?? workout.UserFtp;

			// FTP tests use the manager's target FTP instead, whatever the workout says.
			if (workout.IsFtpTest)
			{
				userFtp = workoutManager.GetTargetFtp();

				if (workout.WorkoutType == WorkoutType.FtpTest20Minutes)
				{
					// This writes new values into the segments held by the container: with FTP
					// 200, test segments become 210 W and all others 100 W.
					foreach (var segment in segments)
					{
						segment.SetPrimaryValue((segment.IsTestSegment ? 1.05f : 0.5f) * userFtp);
					}	
				}
			}


			// The peak is at least 100 W and never below the FTP, so the FTP marker stays inside
			// the graph. An empty segment list contributes a peak of zero.
			var workoutPeak = Mathf.Max(100, userFtp, segments.Select(x => x.MaxVisualValueInWatts(userFtp, userWeight)).DefaultIfEmpty().Max());
			// The duration and peak are kept here because the paint callbacks run later, outside
			// Set.
			graphRange = new Vector2(workout.Duration, workoutPeak);

			horizontalRuler.Duration = workout.Duration;
			horizontalRuler.Type = HorizontalGraphRuler.DurationType.DurationInSeconds;
			verticalRuler.HighValue = workoutPeak;
			verticalRuler.ValueType = SydenorAttribute.Power;
			hoverInfo.SetDisplay(false);
			ftpIndicator.SetDisplay(!workout.IsFtpTest);
			// The marker sits at the FTP's share of the graph height, which the peak rule above
			// keeps within the graph.
			ftpIndicator.style.bottom = Length.Percent(userFtp / workoutPeak * 100);

			ftpIndicatorValue.text = Units.FormatPower(userFtp);
			// The button opens the settings screen for this workout and route.
			ftpIndicatorButton.Clicked(() =>
				Screens.Push(new WorkoutSettingsScreenAddress(workout.Id, workout.RouteId)));

			// Segment elements from an earlier Set are removed first, so repeated calls do not
			// stack duplicates.
			graphDrawArea.Clear();
			for (var i = 0; i < segments.Count; i++)
			{
				var segment = segments[i];
				// The segment is stored in userData so the highlight painter and the hover info
				// can read it back from the element.
				var segmentElement = new VisualElement
				{
					style =
					{
						width = Length.Percent(segment.Duration / workout.Duration * 100),
						height = Length.Percent(100)
					},
					userData = segment,
					pickingMode = PickingMode.Position,
					focusable = true
				};
				segmentElement.generateVisualContent += DrawWorkoutSegment;
				// Focus and blur let keyboard or gamepad navigation highlight segments the same
				// way mouse hover does.
				segmentElement.RegisterCallback<FocusEvent>(_ => HighlightSegment(segmentElement));
				segmentElement.RegisterCallback<BlurEvent>(_ => HideSegmentHighlight(segmentElement));

				graphDrawArea.Add(segmentElement);
			}

			// A repaint is requested so the profile is redrawn with the new segments and range.
			graphDrawArea.MarkDirtyRepaint();
		}

		private void DrawWorkoutGraph(MeshGenerationContext context)
		{
			// Nothing is drawn before the first Set or when the workout has no segments.
			if (segments == null || segments.Count < 1) return;

			WorkoutGraphPainter.DrawWorkoutProfile(context, segments, graphRange.x, userWeight, userFtp, graphRange.y);
		}

		private void DrawWorkoutSegment(MeshGenerationContext context)
		{
			// Every segment element has this callback, but only the hovered one draws, and it
			// redraws when HighlightSegment or HideSegmentHighlight marks it dirty.
			if (hoveredSegment != context.visualElement) return;

			if (hoveredSegment.userData is not WorkoutSegment segment) return;

			WorkoutGraphPainter.DrawWorkoutSegment(context, segment, userWeight, userFtp, graphRange.y, 1f);
		}

		private void OnHover(Vector2 pos)
		{
			// The first child whose layout rectangle contains the point is highlighted; if none
			// does, the highlight is hidden.
			foreach (var child in graphDrawArea.ChildrenList())
			{
				if (child.layout.Contains(pos))
				{
					HighlightSegment(child);
					return;
				}
			}

			HideSegmentHighlight();
		}

		private VisualElement hoveredSegment;

		private void HighlightSegment(VisualElement segmentElement)
		{
			if (hoveredSegment == segmentElement) return;

			// The previous element is repainted so its highlight disappears, and the new one so
			// its highlight appears.
			hoveredSegment?.MarkDirtyRepaint();

			hoveredSegment = segmentElement;
			hoveredSegment.MarkDirtyRepaint();

			hoverInfo.SetDisplay(true);
			SetHoverInfo(segmentElement.userData as WorkoutSegment);
			PositionHoverInfo();
		}

		private void HideSegmentHighlight(VisualElement segmentElement)
		{
			// A blur from an element that is no longer hovered is ignored, so it cannot clear the
			// highlight on the element that replaced it.
			if (hoveredSegment != segmentElement) return;

			HideSegmentHighlight();
		}

		private void HideSegmentHighlight()
		{
			hoveredSegment?.MarkDirtyRepaint();

			hoveredSegment = null;
			hoverInfo.SetDisplay(false);
		}

		private void SetHoverInfo(WorkoutSegment segment)
		{
			if (segment == null) return;

			// A ramp shows its start and end values; when they fall in different zones, both zone
			// names are shown in their own colours through rich-text tags.
			if (segment.IntervalType == IntervalType.Ramp)
			{
				var w1 = WorkoutExtensions.ConvertWorkoutUnitsToWatts(segment.PrimaryType, segment.PrimaryStartValue, userWeight,
					userFtp);
				var zone1 = FtpZoneInfo.GetSegmentZone(segment.PrimaryStartValue, userWeight, userFtp, segment.PrimaryType);
				var zone1HexColor = ColorUtils.ToHexRGB(zone1.Color);

				var w2 = WorkoutExtensions.ConvertWorkoutUnitsToWatts(segment.PrimaryType, segment.PrimaryEndValue, userWeight,
					userFtp);
				var zone2 = FtpZoneInfo.GetSegmentZone(segment.PrimaryEndValue, userWeight, userFtp, segment.PrimaryType);
				var zone2HexColor = ColorUtils.ToHexRGB(zone2.Color);

				if (zone1.Name == zone2.Name)
				{
					hoverInfoZone.text = zone1.Name;
					hoverInfoZone.style.color = zone1.Color;
				}
				else
				{
					hoverInfoZone.text = $"<color=#{zone1HexColor}>{zone1.Name}</color> - <color=#{zone2HexColor}>{zone2.Name}</color>";
					hoverInfoZone.style.color = Consts.Colors.White;
				}
				hoverInfoTarget.text = $"{Units.FormatPowerParts(w1).Item1} - {Units.FormatPower(w2)}";
				if (segment.SecondaryType == SegmentType.Cadence && segment.GetSecondaryValue() > 0)
				{
					// These classes let the stylesheet show or hide the cadence row and the
					// free-ride layout.
					hoverInfo.AddToClassList("shows-cadence");
					hoverInfoCadence.text = $"{Units.FormatCadenceParts(segment.SecondaryMin).Item1} - {Units.FormatCadence(segment.SecondaryMax)}";
				}
				else
				{
					hoverInfo.RemoveFromClassList("shows-cadence");
				}

				hoverInfo.RemoveFromClassList("free-ride");
			}
			else if (segment.IntervalType == IntervalType.FreeRide)
			{
				hoverInfo.AddToClassList("free-ride");
				hoverInfo.RemoveFromClassList("shows-cadence");
			}
			else
			{
				// Steady segments show one zone, one power value and an optional single cadence.
				var w1 = WorkoutExtensions.ConvertWorkoutUnitsToWatts(segment.PrimaryType, segment.PrimaryValue, userWeight,
					userFtp);
				var z1 = FtpZoneInfo.GetSegmentZone(segment.PrimaryValue, userWeight, userFtp, segment.PrimaryType);

				hoverInfoZone.text = z1.Name;
				hoverInfoZone.style.color = z1.Color;
				hoverInfoTarget.text = Units.FormatPower(w1);
				if (segment.SecondaryType == SegmentType.Cadence && segment.GetSecondaryValue() > 0)
				{
					hoverInfo.AddToClassList("shows-cadence");
					hoverInfoCadence.text = $"{Units.FormatCadence(segment.GetSecondaryValue())}";
				}
				else
				{
					hoverInfo.RemoveFromClassList("shows-cadence");
				}

				hoverInfo.RemoveFromClassList("free-ride");
			}

			// The duration is shown for every interval type, including free ride.
			hoverInfoDuration.text = TimeFormatter.Format(segment.Duration);
		}

		private void PositionHoverInfo()
		{
			if ((CurrentContainer as DetailPageDataGraphContainer<WorkoutChartViewModel>)?.Data == null || !hoverInfo.GetDisplay() ||
			    !hoverInfo.IsLayouted() || hoveredSegment == null) return;

			var width = hoverInfo.layout.width;
			var parentRect = hoverInfo.parent.contentRect;
			// The segment's centre is converted into the popup parent's coordinates, and half the
			// popup width is subtracted to centre the popup over it.
			var pos = hoveredSegment.parent.ChangeCoordinatesTo(hoverInfo.parent, hoveredSegment.layout.center).x -
			          width / 2;

			// For example, with width 100, a parent spanning 0 to 600 and a centre at 580, pos is
			// 530 and is clamped to 500.
			var realPos = Mathf.Clamp(pos, parentRect.xMin, parentRect.xMax - width);
			// Setting left changes the geometry and triggers this method again, so moves under 5
			// px are skipped.
			if (Mathf.Abs(hoverInfo.resolvedStyle.left - realPos) < 5) return;

			hoverInfo.style.left = realPos;
		}

		public override void NestedNavigation(INavigationSetup navigation, UitkNavigation.NavTarget up = default,
			UitkNavigation.NavTarget down = default, UitkNavigation.NavTarget left = default,
			UitkNavigation.NavTarget right = default)
		{
			var background = Root.AssertQ("WorkoutGraphBackground");
			var children = graphDrawArea.ChildrenList();
			// The background, the segments and the FTP button are linked into a left–right cycle,
			// and up and down leave to the given targets.
			background.Navigation(navigation)
				.Up(up)
				.Down(down)
				.Left(left)
				.Right(children.FirstOrDefault(), ftpIndicatorButton);
			ftpIndicatorButton.Navigation(navigation)
				.Up(up)
				.Down(down)
				.Left(children.LastOrDefault(), background)
				.Right(background);
			foreach (var child in children)
			{
				child.Navigation(navigation)
					.Up(up)
					.Down(down)
					.Left(children, background)
					.Right(children, ftpIndicatorButton);
			}
		}

		/// <summary>
		/// Only 20-minute FTP tests are rebuilt here, because only their segment watts are derived
		/// from the target FTP.
		/// </summary>
		public void Handle(TestTargetFtpChangedMessage message)
		{
			var workout = CurrentContainer as DetailPageDataGraphContainer<WorkoutChartViewModel>;
			if (workout == null) return;
			if (workout.Data.WorkoutType != WorkoutType.FtpTest20Minutes) return;

			Set(workout);
		}
	}
}
