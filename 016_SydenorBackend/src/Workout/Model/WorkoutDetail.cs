/*
 * Extends WorkoutOverview with the detail-page data of a workout: creator, intensity factor,
 * access level, timed instructions, description, collections, recommended route and a favourite
 * flag. The favourite flag is passed in separately from the contract. DeepCopy goes through a
 * private copy constructor that chains to the protected base copy constructor. Only instructions
 * and, in the base, intervals are rebuilt item by item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SoldeTia.Bff.Model.Response;

namespace Sydenor.Backend.Workout.Model
{
    public class WorkoutDetail : WorkoutOverview
    {
        public CreatedByContractData CreatedBy { get; }

        public double IntensityFactor { get; }

        public WorkoutAccess Access { get; }

        public IReadOnlyList<WorkoutInstruction> Instructions { get; }

        public string Description { get; }

        public IReadOnlyList<string> Collections { get; }

        public bool IsFavourite { get; }

        public bool RouteCanBeChanged { get; }

        public RouteDetailContractData RecommendedRouteDetail { get; }
        
        public WorkoutDetail(WorkoutDetailContractData container, bool isFavourite)
            : base(container)
        {
            // The base constructor reads the container first, so a null container is rejected
            // there with the base class's message.
            if (container == null)
            {
                throw new ArgumentNullException(nameof(container),
                    "WorkoutDetail cannot be created because container is null.");
            }

            CreatedBy = container.CreatedBy;
            IntensityFactor = container.IntensityFactor;
            Access = (WorkoutAccess)container.Access;
            // A null instruction list stays null; otherwise each entry becomes a new
            // WorkoutInstruction.
            Instructions = container.Instructions?.Select(i => new WorkoutInstruction(i)).ToList();
            Description = container.Description;
            Collections = container.Collections;
            IsFavourite = isFavourite;
            RouteCanBeChanged = container.RouteCanBeChanged;
            RecommendedRouteDetail = container.RecommendedRouteDetail;
        }

        private WorkoutDetail(WorkoutDetail source)
            : base(source)
        {
            CreatedBy = source.CreatedBy;
            IntensityFactor = source.IntensityFactor;
            Access = source.Access;
            // Instructions are rebuilt with their own DeepCopy. The remaining members are assigned
            // from the source as they are.
            Instructions = source.Instructions != null
                ? new List<WorkoutInstruction>(source.Instructions.Select(i => i.DeepCopy()))
                : null;
            RouteCanBeChanged = source.RouteCanBeChanged;
            RecommendedRouteDetail = source.RecommendedRouteDetail;
            Description = source.Description;
            Collections = source.Collections;
            IsFavourite = source.IsFavourite;
        }

        /// <summary>
        /// This has the same signature as the base DeepCopy and hides it. Called through a
        /// WorkoutOverview reference, it returns a plain WorkoutOverview without the detail fields.
        /// </summary>
        public WorkoutDetail DeepCopy()
        {
            return new WorkoutDetail(this);
        }
    }
}
