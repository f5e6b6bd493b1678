/*
 * Builds dialog payloads from domain values. The FTP builder copies its four arguments. The
 * ride-next builder flattens a recommendation view model into an ordered item list: the current
 * route comes first with an Again button, followed by each supported recommended tile. It attaches
 * progress only when a displayed current value exists.
 */
using System.Collections.Generic;
using Sydenor.Backend.Common.Enums;
using Sydenor.Backend.Recommendation.Model;
using Sydenor.Backend.Route.Model;
using Sydenor.Backend.Workout.Model;

namespace Sydenor.Backend.Network.SignalR.AppState.Models.Dialog
{
    public static class DialogDataFactory
    {
        /// <summary>
        /// Plain field copy, with no validation or comparison of the old and new values.
        /// </summary>
        public static NewFtpDialogData CreateNewFtpDialogData(
            double newFTP,
            double oldFTP,
            bool autoFTP,
            bool testFTP
        )
        {
            return new NewFtpDialogData
            {
                NewFTP = newFTP,
                OldFTP = oldFTP,
                AutoFTP = autoFTP,
                TestFTP = testFTP
            };
        }

        public static RideNextDialogData CreateRideNextDialogData(RideNextRecommendationViewModel data)
        {
            // Order matters: the current route, when set, always comes first, ahead of the
            // recommended tiles.
            List<RideNextDialogDataItem> items = [];

            if (data.CurrentRoute != null)
            {
                items.Add(new RideNextDialogDataItem
                {
                    Id = data.CurrentRoute.Id.ToString(),
                    Name = data.CurrentRoute.Name,
                    Thumbnail = data.CurrentRoute.Thumbnail,
                    Type = EntityType.Route,
                    Button = RideNextDialogButtonDataType.Again
                });
            }

            // A null list is treated as empty, giving a dialog that holds at most the current
            // route.
            List<ContentProvider.Model.BaseTileViewModel> route = data.RecommendedItems ?? [];

            for (int i = 0; i < route.Count; i++)
            {
                ContentProvider.Model.BaseTileViewModel item = route[i];

                // The Recommended button depends on the index in the source list, so if the first tile
                // is dropped as unsupported, no item is Recommended.
                RideNextDialogButtonDataType buttonType = i == 0
                    ? RideNextDialogButtonDataType.Recommended
                    : RideNextDialogButtonDataType.Normal;

                // Route tiles carry a thumbnail and workout tiles do not; any other tile kind maps
                // to null and is skipped below.
                RideNextDialogDataItem? dto = item switch
                {
                    RouteTileViewModel route1 => new RideNextDialogDataItem
                    {
                        Id = route1.RouteId.ToString(),
                        Name = route1.Name,
                        Thumbnail = route1.Thumbnail,
                        Type = EntityType.Route,
                        Button = buttonType
                    },
                    WorkoutTileViewModel workout => new RideNextDialogDataItem
                    {
                        Id = workout.Id.ToString(),
                        Name = workout.Name,
                        Type = EntityType.Workout,
                        Button = buttonType
                    },
                    _ => null
                };

                if (dto != null)
                {
                    items.Add(dto);
                }
            }

            // Example: with the current route set and tiles [route, workout, unknown], the result
            // has three items with buttons Again, Recommended and Normal. Progress is set only
            // when DisplayedProgressCurrent has a value, pairing it with the contract's target;
            // otherwise it is null.
            return new RideNextDialogData
            {
                Title = data.Title,
                IconUrl = data.IconUrl,
                Mode = data.RideNextMode,
                Items = items,
                Progress = data.DisplayedProgressCurrent is { } progressCurrent
                    ? new RideNextDialogProgressData
                    {
                        Current = progressCurrent,
                        Target = data.ProgressContract.Target
                    }
                    : null
            };
        }
    }
}
