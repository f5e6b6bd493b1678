/*
 * Identifies a device by its id and display name.
 */
namespace SoldeTia.Bff.Model.Requests;

public class DeviceAvailabilityRequestBody
{
	public string DeviceId { get; set; }
	public string DeviceName { get; set; }
}
