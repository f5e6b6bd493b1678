using System;
using Sydenor.Backend.Route.RouteClimbs.Model;
using Sydenor.Backend.Training.Customization;
using Sydenor.Backend.Utils;
using Sydenor.UI.Training.Climbs;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Training.Customization;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Training.RouteClimbs
{
	/// <summary>
	/// Panel of the climb being ridden: its name, how far the rider is into it and what is left of
	/// it, with the stretch shown by the climb profile widget marked on the progress bar. It is
	/// shown only while a climb is active and the route climbs are switched on for the variant.
	/// </summary>
	public class RouteClimbWidget : UitkTemplateScript, ITrainingScreenWidget
	{
		private readonly Label nameLabel;
		private readonly VisualElement progressFill;
		private readonly VisualElement profileRange;
		private readonly Label remainingDistanceLabel;
		private readonly Label remainingElevationLabel;
		private readonly Label remainingGradeLabel;

		private IRideScreenCustomizationManager customizationManager;
		private RideScreenVariant rideScreenVariant;

		private bool isVisibleByLogic = true;
		private bool isActuallyVisible = true;
		private bool widgetSuppressed;

		/// <summary>
		/// Distance range, in route meters, of the climb profile widget; read on every update.
		/// </summary>
		public Func<(float min, float max)> ProfileDetailRange { get; set; }

		public Action<bool> WidgetVisibilityChanged { get; set; }

		public bool SuppressWidget
		{
			get => widgetSuppressed;
			set
			{
				widgetSuppressed = value;
				UpdateVisibility();
			}
		}

		/// <summary>
		/// False when no customization manager is set, which keeps the panel hidden.
		/// </summary>
		private bool RouteClimbsAllowed => customizationManager?.GetRouteClimbsWidget(rideScreenVariant).RouteClimbsVisibility ?? false;

		public RouteClimbWidget(VisualElement root) : base(root)
		{
			nameLabel = root.AssertQ<Label>("Name");
			var progress = root.AssertQ("Progress");
			progressFill = progress.AssertQ("Fill");
			profileRange = progress.AssertQ("ProfileRange");
			remainingDistanceLabel = root.AssertQ("RemainingDistance").AssertQ<Label>("Value");
			remainingElevationLabel = root.AssertQ("RemainingElevation").AssertQ<Label>("Value");
			remainingGradeLabel = root.AssertQ("RemainingGrade").AssertQ<Label>("Value");

			// Hidden until a climb starts.
			SetWidgetVisibility(false);
		}

		public void Init(RouteClimbsController routeClimbsController, IRideScreenCustomizationManager manager, RideScreenVariant variant)
		{
			// Without a controller no events are subscribed, and the panel stays hidden.
			if (routeClimbsController == null)
			{
				SetWidgetVisibility(false);
				return;
			}

			customizationManager = manager;
			rideScreenVariant = variant;
			routeClimbsController.OnClimbStarted += SetClimb;
			routeClimbsController.OnClimbUpdate += SetClimb;
			routeClimbsController.OnClimbEnded += (_, _, _) => SetWidgetVisibility(false);
		}

		private void SetClimb(RouteClimb climb, RouteClimbsController.ClimbRemainingData data)
		{
			nameLabel.text = climb.Name;
			progressFill.style.width = new Length(data.Progress * 100, LengthUnit.Percent);
			remainingDistanceLabel.text = Units.FormatDistance(data.RemainingDistance, UnitSystem);
			remainingElevationLabel.text = Units.FormatClimb(data.RemainingElevation, UnitSystem);
			remainingGradeLabel.text = Units.FormatSlope(data.RemainingAverageGrade);
			SetProfileRange(climb);
			SetWidgetVisibility(RouteClimbsAllowed);
		}

		/// <summary>
		/// Marks the part of the climb that the profile widget shows, as fractions of the climb's
		/// length; an unknown range hides the mark.
		/// </summary>
		private void SetProfileRange(RouteClimb climb)
		{
			var range = ProfileDetailRange?.Invoke() ?? (float.NaN, float.NaN);
			var length = climb.EndPointDistanceMeters - climb.StartPointDistanceMeters;
			if (float.IsNaN(range.min) || float.IsNaN(range.max) || length <= 0)
			{
				profileRange.SetDisplay(false);
				return;
			}

			var from = Mathf.Clamp01((float)((range.min - climb.StartPointDistanceMeters) / length));
			var to = Mathf.Clamp01((float)((range.max - climb.StartPointDistanceMeters) / length));
			profileRange.style.left = new Length(from * 100, LengthUnit.Percent);
			profileRange.style.width = new Length((to - from) * 100, LengthUnit.Percent);
			profileRange.SetDisplay(true);
		}

		private void SetWidgetVisibility(bool visible)
		{
			if (isVisibleByLogic == visible)
				return;

			isVisibleByLogic = visible;
			UpdateVisibility();
		}

		private void UpdateVisibility()
		{
			// Suppression overrides the panel's own state, which applies again once suppression is
			// lifted; the visibility event fires only when the combined state changes.
			var visible = isVisibleByLogic && !widgetSuppressed;
			if (isActuallyVisible == visible)
				return;

			isActuallyVisible = visible;
			Root.EnableInClassList("widget-collapsed", !visible);
			WidgetVisibilityChanged?.Invoke(visible);
		}
	}
}
