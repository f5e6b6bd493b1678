/*
 * Draws a workout's power profile straight into the element's mesh instead of a texture. SetData
 * stores the segments, reads the user's FTP and weight, works out the graph's time and power
 * range, and requests a repaint. The generateVisualContent hook set in the constructor then passes
 * that stored state to WorkoutGraphPainter. Null or empty data leaves the earlier state untouched.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Caliburn.Micro;
using Sydenor.Backend.User;
using Sydenor.Backend.User.Model;
using Sydenor.Backend.Workout;
using Sydenor.Backend.Workout.Model;
using Sydenor.UI.UIToolkit.Common.Graph;
using Sydenor.UI.Workout.Common;
using UnityEngine;
using UnityEngine.UIElements;
using Color = UnityEngine.Color;

namespace Sydenor.UI.UIToolkit.Common.Elements.Tiles.Parts
{
    [UxmlElement]
    public partial class WorkoutProfile : VisualElement
    {
        [UxmlAttribute]
        public float Thickness { get; set; } = 4;

        private IReadOnlyList<WorkoutSegment> segments;
        private Vector2 graphRange = Vector2.zero;

        private float userWeight;
        private int userFtp;

        public WorkoutProfile()
        {
            generateVisualContent += DrawWorkoutGraph;
        }

        public void SetData(IReadOnlyList<WorkoutSegment> data, float duration)
        {
            if (data == null || data.Count == 0) return;

            segments = data;
            style.backgroundImage = StyleKeyword.None;

            IUserProfile userProfile = IoC.Get<IUserProfileManager>().GetUser();
            userFtp = userProfile.Ftp;
            userWeight = userProfile.Weight;

            // The power axis is at least 100 and at least the FTP. FTP 250 with a 300 W peak gives
            // 300, and FTP 80 with a 90 W peak gives 100.
            float yFlow = Mathf.Max(new[]
            {
                100f,
                userFtp,
                segments.Max(x => x.MaxVisualValueInWatts(userFtp, userWeight)),
            });

            graphRange = new Vector2(duration, yFlow);
            MarkDirtyRepaint();
        }

        private void DrawWorkoutGraph(MeshGenerationContext context)
        {
            if (segments is null || segments.Count < 1) return;

            WorkoutGraphPainter.DrawWorkoutProfile(context, segments, graphRange.x, userWeight, userFtp, graphRange.y);
        }
    }
}
