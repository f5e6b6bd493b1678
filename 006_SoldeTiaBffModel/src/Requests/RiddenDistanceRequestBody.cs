/*
 * Holds a ridden distance in whole meters.
 */
namespace SoldeTia.Bff.Model.Requests;

public class RiddenDistanceRequestBody
{
	public int AmountInMeters { get; set; }
}
