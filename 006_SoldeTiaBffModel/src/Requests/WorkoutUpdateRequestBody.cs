/*
 * Holds a new name and description for a workout.
 */
namespace SoldeTia.Bff.Model.Requests;

public class WorkoutUpdateRequestBody
{
  public string Name { get; set; }
  public string Description { get; set; }
}
