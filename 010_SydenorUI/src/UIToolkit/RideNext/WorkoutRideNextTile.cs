/*
 * Workout version of the ride-next tile. It uppercases the workout name and feeds the segments and
 * duration to the WorkoutProfile element. It then adds one tag per workout tag, plus duration, TSS
 * and coin attributes.
 */
using Sydenor.Backend.Workout.Model;
using Sydenor.UI.UIToolkit.Common.Elements.Tiles.Parts;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.Workout.Common;
using Sydenor.UI.Workout.Content;
using PeldaRia.Utils;
using UnityEngine.UIElements;
using Colors = Sydenor.UI.Common.Consts.Colors;

namespace Sydenor.UI.UIToolkit.RideNext {
    public class WorkoutRideNextTile : RideNextTile {
        public WorkoutRideNextTile(VisualElement root, WorkoutTileViewModel data, string challengeBadgeUrl, RideNextButtonType buttonType) : base(root, challengeBadgeUrl, buttonType) {
            title.text = data.Name.ToUpperInvariant();
            root.AssertQ<WorkoutProfile>("WorkoutProfile").SetData(data.Segments, data.Duration);
            // The method group binds to the private overload below, which gives each tag a dark
            // ink blue background and that tag's own text colour.
            data.Tags.ForEach(AddTag);
            
            var formatter = new WorkoutFormatter(data);
            AddAttribute(formatter.ApproxDuration, "Images/Vector/icon-stopwatch");
            AddAttribute(formatter.Tss, "Images/Vector/icon-tss");
            AddAttribute(formatter.Coins, "Images/Vector/icon-coin");
        }

        private void AddTag(WorkoutTagViewModel data) {
            AddTag(data.Name, Colors.Design3.NonContextual.DarkInkBlue.Default, data.GetColor());
        }
    }
}
