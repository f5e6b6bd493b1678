/*
 * Copies the fields used to show plan information from its contract and turns tags and the last
 * user session into model types. Unlike TrainingPlanViewModel, the state, weekly workload and plan
 * duration arrive ready-made and are not computed here.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using SoldeTia.Bff.Model.Content.Response.TrainingPlan;

namespace Sydenor.Backend.TrainingPlan.Model
{
    /// <summary>
    /// Lightweight view model containing only what's needed for training plan info display.
    /// </summary>
    public class TrainingPlanHeaderViewModel : ContentProvider.Model.IContentData
    {
        public string Name { get; }
        public string Description { get; }
        public TrainingPlanState State { get; }
        public int TrainingUnitsCount { get; }
        public IReadOnlyList<TrainingPlanTag> Tags { get; }
        public TrainingPlanSession LastUserSession { get; }
        public TimeSpan AverageWorkloadPerWeek { get; }
        public TimeSpan ExpectedPlanDuration { get; }
        public int CoinsForCompletion { get; }

        public TrainingPlanHeaderViewModel(TrainingPlanHeaderViewModelContractData data)
        {
            if (data == null)
                throw new ArgumentNullException(nameof(data), "Contract data cannot be null.");

            Name = data.Name;
            Description = data.Description;
            State = data.State;
            TrainingUnitsCount = data.TrainingUnitsCount;
            // Null tags become an empty list, so Tags is never null; each tag's colour is parsed
            // only when it is read.
            Tags = data.Tags != null ? data.Tags.Select(t => new TrainingPlanTag(t)).ToList() : new List<TrainingPlanTag>();
            // A plan with no session leaves this null, so readers must check it.
            LastUserSession = data.LastUserSession != null ? new TrainingPlanSession(data.LastUserSession) : null;
            AverageWorkloadPerWeek = data.AverageWorkloadPerWeek;
            ExpectedPlanDuration = data.ExpectedPlanDuration;
            CoinsForCompletion = data.CoinsForCompletion;
        }
    }
}
