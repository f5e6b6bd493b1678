/*
 * Holds one zone row of the summary, with every value already computed and formatted by the
 * caller; it does no calculation of its own.
 */
using System;
using UnityEngine;

namespace Sydenor.Backend.Activity.Summary.Model
{
    public class ActivitySummaryZoneViewModel
    {
        public string Title { get; }
        public string Description { get; }
        public Color Color { get; }
        public int Percentage { get; }
        public TimeSpan TimeSpent { get; }
        public string ZoneRange { get; }
        public string ValueRange { get; }

        /// <summary>
        /// Description comes after percentage in the parameter list, unlike the property order, so
        /// positional callers must follow this order.
        /// </summary>
        public ActivitySummaryZoneViewModel(string title, Color color, int percentage, string description, TimeSpan timeSpent, string zoneRange, string valueRange)
        {
            Title = title;
            Color = color;
            Percentage = percentage;
            Description = description;
            TimeSpent = timeSpent;
            ZoneRange = zoneRange;
            ValueRange = valueRange;
        }
    }
}
