/*
 * Shows the segment the rider is currently in: its name, its type as a background style, a
 * climb-category tag, the remaining distance and climb, and a progress bar. Set takes a new
 * segment or null and fills every field once, and it stores the segment for a timer callback. That
 * callback re-reads the stored segment's live values to refresh the distance, climb and bar text
 * between calls to Set.
 */
using System;
using SoldeTia.Bff.Model.Response;
using Sydenor.Backend.Training.Route.RouteSegments;
using Sydenor.Backend.Utils;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Training.RouteSegments
{
    public class RouteSegmentProgressView : UitkTemplateScript
    {
        private readonly VisualElement background;
        private readonly Label segmentName;
        private readonly Label segmentCategory;
        private readonly Label remainingDistance;
        private readonly Label remainingClimb;
        private readonly ProgressBar progressBar;

        /// <summary>
        /// Shared between Set and SparseUpdate, and null while no segment is active. SparseUpdate
        /// reads this same object again on each tick, so changes made to it after Set reach the
        /// screen.
        /// </summary>
        private ActiveRouteSegment currentSegment;

        /// <summary>
        /// Every queried element must exist in the template. The refresh timer is registered here
        /// once, so it runs for the whole life of the view.
        /// </summary>
        public RouteSegmentProgressView(VisualElement root) : base(root)
        {
            background = root.AssertQ("Background");
            segmentName = root.AssertQ("Segment").AssertQ<Label>("Title");
            segmentCategory = root.AssertQ("Segment").AssertQ<Label>("Tag");
            remainingDistance = root.AssertQ("RemainingDistance").AssertQ<Label>("Value");
            remainingClimb = root.AssertQ("RemainingClimb").AssertQ<Label>("Value");
            progressBar = root.AssertQ<ProgressBar>("ProgressBar");

            RegisterUpdateFunc(SparseUpdate, TimeSpan.FromMilliseconds(33)); // 30 fps
        }

        public void Set(ActiveRouteSegment segment)
        {
            currentSegment = segment;

            // Passing null stops the timed refresh, but the labels keep the last segment's text.
            if (segment is null)
                return;

            SetSegmentType(segment.SegmentType);
            segmentName.text = segment.SegmentName;
            // The category tag only shows for climbs. Its text is still set for other types, where
            // it stays hidden.
            segmentCategory.SetDisplay(segment.SegmentType == RouteSegmentType.Climb);
            segmentCategory.text = segment.ClimbCategory;

            // Negative remaining values are clamped, so overshooting the end displays zero, not a
            // negative distance.
            remainingDistance.text = Units.FormatDistance(Math.Max(0, segment.RemainingDistance), UnitSystem);
            remainingClimb.text = Units.FormatClimb(Math.Max(0, segment.RemainingClimb), UnitSystem);

            // SetValueWithoutNotify updates the bar without raising change events.
            progressBar.SetValueWithoutNotify((float)segment.SegmentProgress * 100);
        }

        private void SparseUpdate()
        {
            if (currentSegment is null)
                return;

            remainingDistance.text = Units.FormatDistance(Math.Max(0, currentSegment.RemainingDistance), UnitSystem);
            remainingClimb.text = Units.FormatClimb(Math.Max(0, currentSegment.RemainingClimb), UnitSystem);

            progressBar.SetValueWithoutNotify((float)currentSegment.SegmentProgress * 100);
        }

        /// <summary>
        /// Turns on at most one of the three type classes and clears the others. A type outside
        /// these three leaves the background with none.
        /// </summary>
        private void SetSegmentType(RouteSegmentType segmentType)
        {
            background.EnableInClassList("type-climb", segmentType == RouteSegmentType.Climb);
            background.EnableInClassList("type-sprint", segmentType == RouteSegmentType.Sprint);
            background.EnableInClassList("type-rolling", segmentType == RouteSegmentType.Rolling);
        }
    }
}
