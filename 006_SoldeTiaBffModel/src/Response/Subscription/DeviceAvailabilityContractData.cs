/*
 * Carries one flag telling whether a device is available.
 */
namespace SoldeTia.Bff.Model.Response.Subscription
{
    public class DeviceAvailabilityContractData
    {
        public bool IsAvailable { get; set; }
    }
}
