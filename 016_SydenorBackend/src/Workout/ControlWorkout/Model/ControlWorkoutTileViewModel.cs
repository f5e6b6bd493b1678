using SoldeTia.Bff.Model.Content.Response.ControlWorkout;
using Sydenor.Backend.ContentProvider.Model;
using Sydenor.Backend.Sys;
using System;
#if ENABLE_MONO
using PeldaRia.Analytics;
#endif

namespace Sydenor.Backend.Workout.ControlWorkout.Model
{
    public sealed class ControlWorkoutTileViewModel : IContentData
    {
        public string Name { get; }
        public string ImageUrl { get; }
        public RemoteAppAction OnClickAction { get; }

        public ControlWorkoutTileViewModel(ControlWorkoutTileViewModelContractData data)
        {
            if (data == null)
            {
                throw new ArgumentNullException(nameof(data), "Contract data cannot be null.");
            }

            Name = data.Name;
            ImageUrl = data.ImageUrl;
            OnClickAction = data.OnClickAction != null ? new RemoteAppAction(data.OnClickAction) : null;
        }
    }
}
