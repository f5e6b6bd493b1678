/*
 * Builds a workout tile's display model from contract data: its identity, segments, scores,
 * duration, coin reward, tags, partner, completion state, FTP promo flag and route, plus analytics
 * data for the tile. Nested contract items are converted into their own view models. The optional
 * address decides which kind of analytics data the tile gets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SoldeTia.Bff.Model.Content.Response.Workout;
using Sydenor.Backend.AnalyticsNew.Common;
using Sydenor.Backend.Content.Model;
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.ContentProvider.Model;

namespace Sydenor.Backend.Workout.Model
{
    public class WorkoutTileViewModel : BaseTileViewModel
    {
        public int Id { get; }
        public string Name { get; }
        public IReadOnlyList<WorkoutSegment> Segments { get; }
        public int Tss { get; }
        public int? Rtl { get; }
        public float Duration { get; }
        public int CoinsForCompletion { get; }
        public IReadOnlyList<WorkoutTagViewModel> Tags { get; }
        public PartnerViewModel Partner { get; }
        public bool? TaskCompleted { get; }
        public bool ShowFtpTestPromo { get; }
        public int RouteId { get; }

        public override ITileAnalyticsData Analytics { get; }

        public WorkoutTileViewModel(WorkoutTileViewModelContractData data, IAddressable address = null) : base(data.Context, data.OnClickAction)
        {
            if (data == null)
            {
                throw new ArgumentNullException(nameof(data), "Contract data cannot be null.");
            }
            
            Id = data.Id;
            Name = data.Name;
            // Each contract segment is wrapped in a new WorkoutSegment inside a new list; a null
            // contract list leaves Segments null, and Tags behaves the same way.
            Segments = data.Segments?.Select(s => new WorkoutSegment(s)).ToList();
            Tss = data.Tss;
            Rtl = data.Rtl;
            Duration = data.Duration;
            CoinsForCompletion = data.CoinsForCompletion;
            Tags = data.Tags?.Select(tag => new WorkoutTagViewModel(tag.Slug, tag.Name)).ToList();
            // Partner is null whenever the contract has no partner.
            Partner = data.Partner != null ? new PartnerViewModel(data.Partner) : null;
            TaskCompleted = data.TaskCompleted;
            ShowFtpTestPromo = data.ShowFtpTestPromo;
            RouteId = data.RouteId;
            // Without an address, analytics use the fixed type "workout" and the Id as text, so Id
            // 42 gives ("workout", "42"). With an address, the data is built from the address
            // instead.
            Analytics = address == null
                ? new TileAnalyticsData("workout", Id.ToString())
                : new AddressableTileAnalyticsData(address);
        }
    }
}
