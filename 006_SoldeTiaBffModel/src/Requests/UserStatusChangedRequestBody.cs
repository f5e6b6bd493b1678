/*
 * Holds a status string and the entity id it concerns.
 */
namespace SoldeTia.Bff.Model.Requests;

public class UserStatusChangedRequestBody
{
	public string Status { get; set; }
	public string EntityId { get; set; }
}
