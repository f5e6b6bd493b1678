/*
 * Shows a ride-screen banner for route climbs: approaching, started, finished and results panels,
 * stacked in one content strip that slides vertically. Init subscribes to the climb controller's
 * events. Each event drives SwitchState, which toggles the "hidden" class, schedules display
 * changes and sets the strip's style.top offset so the matching panel is in view. The start and
 * finish sequences are async and advance after timed waits; each new event cancels the sequence
 * still running through the shared CancellationTokenSource. Whether anything is displayed also
 * depends on SuppressWidget and the customization setting.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Sydenor.Backend.Route.RouteClimbs.Model;
using Sydenor.Backend.Training.Customization;
using Sydenor.Backend.Translation;
using Sydenor.Backend.Utils;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Training.Customization;
using Sydenor.UI.Training.Climbs;
using PeldaRia.Utils.Formatters;
using PeldaRia.Utils.Threading;
using UnityEngine;
using UnityEngine.UIElements;
using TimeFormat = Sydenor.Backend.Utils.TimeFormat;
using TimeFormatter = Sydenor.Backend.Utils.TimeFormatter;

namespace Sydenor.UI.UIToolkit.Training.RouteClimbs
{
	public class RouteClimbBannerWidget : UitkTemplateScript, ITrainingScreenWidget, ICustomizableAffected
	{
		/// <summary>
		/// The strip offsets used in UpdateOffset step by 192 per state from Approach (0) to
		/// Results (576).
		/// </summary>
		private enum State
		{
			None = 0,
			Approach = 1,
			Start = 2,
			Finished = 3,
			Results = 4
		}

		private State currentState;

		/// <summary>
		/// Cancelled by FreshToken and SetApproaching; a pending Wait then returns true and its
		/// sequence makes no further state changes.
		/// </summary>
		private CancellationTokenSource cts;

		/// <summary>
		/// The latest delayed hide or reveal; SwitchState pauses it so that a stale 500 ms hide
		/// cannot collapse a banner that was just shown again.
		/// </summary>
		private IVisualElementScheduledItem scheduledHiding;

		private readonly VisualElement background;

		private readonly VisualElement mainPart;

		private readonly VisualElement mainPartContentSpace;

		private readonly Label approachClimbApproachingIn;

		private readonly Label approachClimbName;

		private readonly Image approachIcon;

		private readonly Label distance;

		private readonly Label elevation;

		private readonly Label grade;

		private readonly Image startIcon;

		private readonly Image finishIcon;

		private readonly Label summaryClimbName;

		private readonly Image summaryIcon;

		private readonly Label summaryTime;

		private readonly Label summaryAvgPower;

		private IRideScreenCustomizationManager customizationManager;

		private RideScreenVariant rideScreenVariant;

		private RouteClimbsController climbsController;

		private bool suppressWidget;

		/// <summary>
		/// Reading this has a side effect: it cancels the previous token and creates a new source,
		/// so every read ends any earlier start or finish sequence.
		/// </summary>
		private CancellationToken FreshToken
		{
			get
			{
				cts?.Cancel();
				cts = new CancellationTokenSource();
				return cts.Token;
			}
		}

		/// <summary>
		/// False until Init has stored a manager, so the widget stays undisplayed without one.
		/// </summary>
		private bool RouteClimbWidgetAllowed => customizationManager?.GetRouteClimbsWidget(rideScreenVariant).RouteClimbsVisibility ?? false;

		public bool SuppressWidget
		{
			get
			{
				return suppressWidget;
			}
			set
			{
				suppressWidget = value;
				// Reapplies the display at once, keeping the current display as the base value.
				UpdateWidgetVisibility();
			}
		}

		public RouteClimbBannerWidget(VisualElement root)
			: base(root)
		{
			background = root.AssertQ("Background", null);
			mainPart = root.AssertQ("MainPart", null);
			mainPartContentSpace = mainPart.AssertQ("ContentSpace", null);
			VisualElement approachState = mainPart.AssertQ("ApproachState");
			approachIcon = approachState.AssertQ<Image>("CategoryIcon");
			approachClimbApproachingIn = approachState.AssertQ("Info").AssertQ<Label>("ApproachingIn");
			approachClimbName = approachState.AssertQ("Info").AssertQ<Label>("Name");
			VisualElement approachData = approachState.AssertQ("Data");
			distance = approachData.AssertQ("Distance").AssertQ<Label>("Value");
			elevation = approachData.AssertQ("Elevation").AssertQ<Label>("Value");
			grade = approachData.AssertQ("Grade").AssertQ<Label>("Value");
			VisualElement startState = mainPart.AssertQ("StartState");
			startIcon = startState.AssertQ<Image>("CategoryIcon");
			VisualElement finishState = mainPart.AssertQ("FinishState");
			finishIcon = finishState.AssertQ<Image>("CategoryIcon");
			VisualElement summaryState = mainPart.AssertQ("SummaryState");
			summaryIcon = summaryState.AssertQ<Image>("CategoryIcon");
			summaryClimbName = summaryState.AssertQ("Info").AssertQ<Label>("Name");
			summaryTime = summaryState.AssertQ("Time").AssertQ<Label>("Value");
			summaryAvgPower = summaryState.AssertQ("AvgPower").AssertQ<Label>("Value");
			// currentState is already None here, so this call changes nothing; the explicit hide
			// below sets the initial hidden state.
			SwitchState(State.None);
			UpdateWidgetVisibility(false);
			// A top of 0 is the Approach panel's offset.
			mainPartContentSpace.style.top = 0f;
			mainPart.AddToClassList("hidden");
		}

		public void Init(RouteClimbsController routeClimbsController, IRideScreenCustomizationManager manager, RideScreenVariant variant)
		{
			// With no controller nothing is subscribed and the manager stays null, so the banner
			// stays hidden.
			if (routeClimbsController == null)
			{
				UpdateWidgetVisibility(false);
				return;
			}
			rideScreenVariant = variant;
			customizationManager = manager;
			climbsController = routeClimbsController;
			climbsController.OnClimbApproaching = (Action<RouteClimb, float>)Delegate.Combine(climbsController.OnClimbApproaching, new Action<RouteClimb, float>(SetApproaching));
			// Start and end each take FreshToken, so a new climb event cancels any start or finish
			// sequence still waiting.
			climbsController.OnClimbStarted = (Action<RouteClimb, RouteClimbsController.ClimbRemainingData>)Delegate.Combine(climbsController.OnClimbStarted, (Action<RouteClimb, RouteClimbsController.ClimbRemainingData>)((RouteClimb climb, RouteClimbsController.ClimbRemainingData data) =>
			{
				SetStart(climb, data, FreshToken).AsyncCall();
			}));
			climbsController.OnClimbEnded = (Action<bool, float, float>)Delegate.Combine(climbsController.OnClimbEnded, (Action<bool, float, float>)((bool completed, float time, float avgPower) =>
			{
				SetFinished(completed, time, avgPower, FreshToken).AsyncCall();
			}));
			SwitchState(State.None);
		}

		protected override void OnAttach(AttachToPanelEvent a)
		{
			base.OnAttach(a);
			// Listens on the whole panel tree, so compact mode follows the full screen width
			// rather than the banner's own width.
			Root.panel?.visualTree?.RegisterCallback<GeometryChangedEvent>(RootGeometryChanged);
		}

		private void SetApproaching(RouteClimb climb, float eta)
		{
			// Stops any running sequence without issuing a new token; approach has no timed steps.
			cts?.Cancel();
			SetClimbType(climb.ClimbCategory);
			SwitchState(State.Approach);
			UpdateApproachingIn(eta);
			approachClimbName.text = climb.Name;
			distance.text = Units.FormatDistance(climb.DistanceMeters, UnitSystem);
			elevation.text = Units.FormatClimb(climb.ElevationMeters, UnitSystem);
			grade.text = Units.FormatSlope(climb.AverageGrade);
		}

		private void UpdateApproachingIn(float time)
		{
			// Example: an eta of 125 s shows 2 minutes and 45.7 s shows 45 seconds; NaN, negative
			// or an hour or more shows the plain "approaching" text.
			if (float.IsNaN(time) || time < 0f || time >= 3600f)
			{
				approachClimbApproachingIn.text = I18n.Get("RouteSegmentApproaching").ToUpper();
			}
			else if (time >= 60f)
			{
				approachClimbApproachingIn.text = I18n.Get("RouteSegmentApproachingInMin", Mathf.FloorToInt(time / 60f)).ToUpper();
			}
			else
			{
				approachClimbApproachingIn.text = I18n.Get("RouteSegmentApproachingInSec", Mathf.FloorToInt(time)).ToUpper();
			}
		}

		private async Task SetStart(RouteClimb climb, RouteClimbsController.ClimbRemainingData data, CancellationToken ct)
		{
			SetClimbType(climb.ClimbCategory);
			// Fills the summary name now, so the results panel later shows this climb.
			summaryClimbName.text = climb.Name;
			// The start panel is skipped when more than 2 is already done (for example, joining
			// mid-climb); NaN fails the comparison and still shows it.
			if (!(data.DistanceDone > 2f))
			{
				SwitchState(State.Start);
				// Wait returns false only when 3 s passed uncancelled and still attached; only
				// then does the banner close.
				if (!(await Wait(3000, ct)))
				{
					SwitchState(State.None);
				}
			}
		}

		private async Task SetFinished(bool climbCompleted, float totalTime, float avgWeightedPower, CancellationToken ct)
		{
			if (climbCompleted)
			{
				SwitchState(State.Finished);
				// Completed climbs show Finished for 3 s, then Results for 9 s, then hide; an
				// abandoned climb hides at once.
				if (!(await Wait(3000, ct)))
				{
					summaryTime.text = TimeFormatter.Format(totalTime, TimeFormat.HoursMinutesSeconds);
					summaryAvgPower.text = Units.FormatWkg(avgWeightedPower).ToUpper();
					SwitchState(State.Results);
					if (!(await Wait(9000, ct)))
					{
						SwitchState(State.None);
					}
				}
			}
			else
			{
				SwitchState(State.None);
			}
		}

		private void SetClimbType(RouteClimb.ClimbType category)
		{
			// One icon is loaded and shared by all four panels, so every state shows the same
			// category.
			VectorImage vectorImage = Resources.Load<VectorImage>(MapClimbCategoryToSegmentVectorPath(category));
			approachIcon.vectorImage = vectorImage;
			startIcon.vectorImage = vectorImage;
			finishIcon.vectorImage = vectorImage;
			summaryIcon.vectorImage = vectorImage;
		}

		private static string MapClimbCategoryToSegmentVectorPath(RouteClimb.ClimbType category)
		{
			return category switch
			{
				RouteClimb.ClimbType.Cat1 => "Images/Vector/icon-segment-climb-1", 
				RouteClimb.ClimbType.Cat2 => "Images/Vector/icon-segment-climb-2", 
				RouteClimb.ClimbType.Cat3 => "Images/Vector/icon-segment-climb-3", 
				RouteClimb.ClimbType.Cat4 => "Images/Vector/icon-segment-climb-4", 
				RouteClimb.ClimbType.Cat5 => "Images/Vector/icon-segment-climb-5", 
				RouteClimb.ClimbType.Hc => "Images/Vector/icon-segment-climb-hc", 
				_ => "Images/Vector/icon-segment-climb", 
			};
		}

		private void SwitchState(State state)
		{
			if (state != currentState)
			{
				State prevState = currentState;
				currentState = state;
				// Pausing first means only the schedule set below can still hide or reveal.
				scheduledHiding?.Pause();
				if (state == State.None)
				{
					mainPart.AddToClassList("hidden");
					scheduledHiding = Root.schedule.Execute(() =>
					{
						UpdateWidgetVisibility(false);
					});
					scheduledHiding.ExecuteLater(500L);
				}
				else if (prevState == State.None)
				{
					// Coming from None, the strip is placed before display and the "hidden" class
					// is removed 1 ms later.
					UpdatePreOffset(state);
					UpdateWidgetVisibility(true);
					scheduledHiding = Root.schedule.Execute(() =>
					{
						mainPart.RemoveFromClassList("hidden");
					});
					scheduledHiding.ExecuteLater(1L);
				}
				// Every change ends with the strip moving to the new state's offset 50 ms later,
				// after any pre-offset has been set.
				mainPartContentSpace.schedule.Execute(() =>
				{
					UpdateOffset(state, prevState);
				}).ExecuteLater(50L);
			}
		}

		private void UpdatePreOffset(State state)
		{
			// Each value is 96 less than the final offset in UpdateOffset. Example: for Start the
			// strip jumps to top -96, then moves to -192.
			int offset = state switch
			{
				State.Start => 96, 
				State.Finished => 288, 
				State.Results => 480, 
				_ => -96, 
			};
			// Added for this jump and removed in UpdateOffset before the final move, so only the
			// final move runs without it.
			mainPartContentSpace.AddToClassList("no-transition");
			mainPartContentSpace.schedule.Execute(() =>
			{
				mainPartContentSpace.style.top = -offset;
			}).ExecuteLater(1L);
		}

		private void UpdateOffset(State state, State prevState)
		{
			int offset = state switch
			{
				State.None => (prevState != State.Start) ? ((prevState == State.Results) ? 668 : (-96)) : 288, 
				State.Approach => 0, 
				State.Start => 192, 
				State.Finished => 384, 
				State.Results => 576, 
				_ => -96, 
			};
			mainPartContentSpace.RemoveFromClassList("no-transition");
			// Runs 2 ms after the class is removed, later than the 1 ms pre-offset step.
			mainPartContentSpace.schedule.Execute(() =>
			{
				mainPartContentSpace.style.top = -offset;
			}).ExecuteLater(2L);
		}

		private async Task<bool> Wait(int ms, CancellationToken ct)
		{
			// The delay is not given the token, so it always runs the full time; cancellation is
			// checked only afterwards.
			await Task.Delay(ms);
			// True means stop: cancelled, or the widget is no longer on a panel.
			return ct.IsCancellationRequested || Root?.panel == null;
		}

		private void RootGeometryChanged(GeometryChangedEvent evt)
		{
			float width = (evt.target as VisualElement)?.contentRect.width ?? 0f;
			// Skips NaN and widths under 10, such as before layout has run; compact applies below
			// 1600.
			if (!float.IsNaN(width) && !(width < 10f))
			{
				background.EnableInClassList("compact", width < 1600f);
			}
		}

		private void UpdateWidgetVisibility(bool? setVisible = null)
		{
			// A null argument keeps the root's current display as the base, which the
			// SuppressWidget setter and customization updates rely on.
			bool visible = setVisible ?? Root.GetDisplay();
			SetDisplay(visible && !suppressWidget && RouteClimbWidgetAllowed);
		}

		void ICustomizableAffected.OnCustomizeUpdate()
		{
			// Reapplies the display when ride-screen customization changes, since the widget's
			// visibility setting may have changed.
			UpdateWidgetVisibility();
		}
	}
}
