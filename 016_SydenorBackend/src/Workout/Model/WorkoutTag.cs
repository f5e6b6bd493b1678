/*
 * Wraps BFF tag data as workout tags and as named tag groups that hold them.
 */
using System;
using SoldeTia.Bff.Model.Response;
using PeldaRia.Utils;
using System.Linq;

namespace Sydenor.Backend.Workout.Model
{
    public class WorkoutTag
    {
	    public string Name { get; }
	    public string Slug { get; }

	    public WorkoutTag(TagContractData container)
	    {
		    Name = container.Name;
		    Slug = container.Slug;
	    }
    }

    public class WorkoutTagGroup
    {
	    public string Name { get; }
	    public string Slug { get; }
	    public WorkoutTag[] Tags { get; }

	    public WorkoutTagGroup(TagsContractData container)
	    {
		    if(container == null)
			    throw new ArgumentNullException(nameof(container));
		    Name = container.Name;
		    Slug = container.Slug;
		    // A null or empty tag list becomes an empty array, so Tags is not null after
		    // construction.
		    Tags = container.Tags.IsNullOrEmpty() ? Array.Empty<WorkoutTag>() : container.Tags.Select(x => new WorkoutTag(x)).ToArray();
	    }
    }
}
