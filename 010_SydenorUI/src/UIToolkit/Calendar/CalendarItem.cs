/*
 * Renders one calendar entry as a clickable tile, with a title, an optional subtitle and a row of
 * icon-and-value attributes. It handles three kinds of view model: route, workout and event. The
 * constructor switches on the concrete type, fills the title and attributes, and sets exactly one
 * type style class. Only events get a subtitle. For events the subtitle shows the start time or a
 * status text, and it is refreshed every minute. A click runs the item's own click action, tagged
 * with an identifier built from the type and id.
 */
using System;
using Sydenor.Backend.ContentProvider.Model;
using Sydenor.Backend.Event.Model;
using Sydenor.Backend.Route.Model;
using Sydenor.Backend.Translation;
using Sydenor.Backend.Utils;
using Sydenor.Backend.Workout.Model;
using static Sydenor.UI.Common.Formatting.ApiBaseFormatters;
using Sydenor.UI.Event.Common;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Tiles.Parts;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using PeldaRia.Utils.Threading;
using UnityEngine.UIElements;
using Attribute = Sydenor.UI.UIToolkit.Common.Elements.Tiles.Parts.Attribute;

namespace Sydenor.UI.UIToolkit.Calendar
{
    public class CalendarItem : UitkTemplateScript
    {
        /// <summary>
        /// This is how often an event tile rebuilds its subtitle, so that countdown-style status
        /// text stays current.
        /// </summary>
        private static readonly TimeSpan CountdownRefreshInterval = TimeSpan.FromMinutes(1);

        private const string StackedClassName = "calendar-item--stacked";
        private const string RideClassName = "calendar-item--ride";
        private const string WorkoutClassName = "calendar-item--workout";
        private const string EventClassName = "calendar-item--event";
        
        private readonly Label subtitle;
        private readonly Label title;

        private readonly VisualElement info;
        private readonly VisualTreeAsset attributeAsset;
        /// <summary>
        /// Set only for event tiles. UpdateEventSubtitle reads it, and it is registered only in the
        /// event branch.
        /// </summary>
        private readonly EventTileViewModel eventData;
        
        public CalendarItem(VisualElement root, BaseTileViewModel data, bool stacked) : base(root)
        {
            var background = root.AssertQ("ItemBackground");
            
            subtitle = background.AssertQ<Label>("Subtitle");
            title = background.AssertQ<Label>("Title");
            info = background.AssertQ("Info");

            // The attribute placeholder is kept as a template and then removed. Each AddAttribute
            // call clones a fresh copy of it.
            attributeAsset = info.AssertQ("Attribute").GetTemplate();
            
            info.Clear();
            
            background.EnableInClassList(StackedClassName, stacked);
            // The subtitle starts hidden. Routes and workouts never set it, so only events show
            // one.
            SetSubtitle(null);
            
            string targetClassName;
            string uri;

            switch (data)
            {
                case RouteTileViewModel route:
                {
                    targetClassName = RideClassName;
                    uri = $"route/{route.RouteId}";
                    title.text = route.Name;
                    AddAttribute(new Distance(route.DistanceMeters).GetFormattedValue(), "Images/Vector/icon-distance");
                    AddAttribute(new Climb(route.AscendedMeters).GetFormattedValue(), "Images/Vector/icon-elevation");
                    AddAttribute(new EstimatedTime(route.EstimatedTime.TotalSeconds).GetFormattedValue(), "Images/Vector/icon-eta");
                } break;
                case WorkoutTileViewModel workout:
                {
                    targetClassName = WorkoutClassName;
                    uri = $"workout/{workout.Id}";
                    title.text = workout.Name;
                    AddAttribute(new ApproxDuration(workout.Duration).GetFormattedValue(), "Images/Vector/icon-stopwatch");

                    // Workouts without an Rtl value show no Rtl attribute at all.
                    if (workout.Rtl.HasValue)
                        AddAttribute(workout.Rtl.Value.ToString(), "Images/Vector/icon-rtl");
                } break;
                case EventTileViewModel eventTile:
                {
                    targetClassName = EventClassName;
                    uri = $"event/{eventTile.EventId}";
                    title.text = eventTile.Title;
                    eventData = eventTile;
                    // The subtitle is set once right away, because the periodic refresh alone
                    // would leave it empty until its first run.
                    UpdateEventSubtitle();
                    RegisterUpdateFunc(UpdateEventSubtitle, CountdownRefreshInterval);

                    AddAttribute(new Distance(eventTile.DistanceMeters).GetFormattedValue(),
                                 "Images/Vector/icon-distance");

                    // The event's ascent is cast to int, so any fractional metres are truncated
                    // before formatting.
                    AddAttribute(new Climb((int)eventTile.AscendedMeters).GetFormattedValue(),
                                 "Images/Vector/icon-elevation");

                    AddAttribute(new RegisteredUsers(GetRegisteredUsersText(eventTile)).GetFormattedValue(),
                                 "Images/Vector/icon-user-check");
                }
                    break;
                default:
                    // A null model, or any other model type, ends up here. For null, the type name
                    // in the message is empty.
                    throw new ArgumentOutOfRangeException(
                        nameof(data),
                        $"The calendar cannot render this content! [Type: {data?.GetType().Name}]"
                    );
            }

            SetTypeClass(background, targetClassName);
            background.DeactivateChildrenPicking();
            // The identifier combines "item/" with the type path, for example "item/route/42".
            background.Clicked(() => data.OnTileClickAction?.Process().AsyncCall(), $"item/{uri}");
        }

        private void AddAttribute(string value, string iconPath) => info.Add(new Attribute(attributeAsset.CloneTree(), value, iconPath).Root);

        private void SetSubtitle(string text)
        {
            subtitle.text = text;
            // Null or empty text hides the label entirely instead of leaving an empty line.
            subtitle.SetDisplay(!string.IsNullOrEmpty(text));
        }

        private void UpdateEventSubtitle()
        {
            var startTime = EventTimeHelper.SyncStartTime(eventData.StartDateTime);
            // Any start date later than today's local date shows the formatted start time. A start
            // today or in the past shows the status text. For example, an event starting tomorrow
            // at 09:00 shows its time, while one starting in ten minutes today shows its status.
            var isTomorrow = eventData.StartDateTime.ToLocalTime().Date > DateTime.Now.Date;
            SetSubtitle(isTomorrow
                            ? eventData.StartDateTime.ToSydenorFormattedTime()
                            : EventTimeHelper.GetEventTimeStatusText(startTime, eventData.Status, eventData.Type));
        }

        private static string GetRegisteredUsersText(EventTileViewModel data)
        {
            // With capacity 0 or below only the count shows, for example "12". With capacity 50 it
            // shows "12/50".
            return data.Capacity <= 0
                       ? data.RegisteredCount.ToString()
                       : $"{data.RegisteredCount}/{data.Capacity}";
        }

        private static void SetTypeClass(VisualElement background, string typeClassName)
        {
            // All three type classes are removed before one is added, so the element never has two
            // type styles at once.
            background.RemoveFromClassList(RideClassName);
            background.RemoveFromClassList(WorkoutClassName);
            background.RemoveFromClassList(EventClassName);
            background.AddToClassList(typeClassName);
        }
    }
}
