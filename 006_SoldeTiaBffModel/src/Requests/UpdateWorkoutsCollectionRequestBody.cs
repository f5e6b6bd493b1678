/*
 * Lists workout ids to add and ids to remove.
 */
using System;

namespace SoldeTia.Bff.Model.Requests;

[Serializable]
public class UpdateWorkoutsCollectionRequestBody
{
  public string[] AddWorkoutIds { get; set; }
  public string[] RemoveWorkoutIds { get; set; }
}
