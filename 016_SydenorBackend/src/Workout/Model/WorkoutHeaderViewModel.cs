/*
 * Copies a workout-header contract into an immutable view model for the name, description,
 * duration, TSS, optional RTL, coin reward, tags, creator and partner. It rejects null data. The
 * nested contracts are wrapped in their own view models.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SoldeTia.Bff.Model.Content.Response.Workout;
using Sydenor.Backend.Content.Model;
using Sydenor.Backend.ContentProvider.Model;

namespace Sydenor.Backend.Workout.Model
{
    public class WorkoutHeaderViewModel : IContentData
    {
        public string Name { get; }

        public string Description { get; }

        public float Duration { get; }

        public int Tss { get; }

        public int? Rtl { get; }

        public int CoinsForCompletion { get; }

        public IReadOnlyList<WorkoutTagViewModel> Tags { get; }

        public CreatedByViewModel CreatedBy { get; }

        public PartnerViewModel Partner { get; }

        public WorkoutHeaderViewModel(WorkoutHeaderViewModelContractData data)
        {
            if (data == null)
            {
                throw new ArgumentNullException(nameof(data), "Contract data cannot be null.");
            }

            Name = data.Name;
            Description = data.Description;
            Duration = data.Duration;
            Tss = data.Tss;
            Rtl = data.Rtl;
            CoinsForCompletion = data.CoinsForCompletion;

            // Each tag keeps only its slug and name. A null tag list stays null instead of
            // becoming empty.
            Tags = data.Tags?.Select(tag => new WorkoutTagViewModel(tag.Slug, tag.Name)).ToList();

            // The creator and partner are wrapped only when present, so either property can be
            // null.
            CreatedBy = data.CreatedBy != null ? new CreatedByViewModel(data.CreatedBy) : null;
            Partner = data.Partner != null ? new PartnerViewModel(data.Partner) : null;
        }
    }
}
