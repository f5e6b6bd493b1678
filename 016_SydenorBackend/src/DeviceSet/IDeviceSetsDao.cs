/*
 * Loads and saves all device-set data as one unit.
 */
namespace Sydenor.Backend.DeviceSet
{
    public interface IDeviceSetsDao
    {
        DeviceSetData Load();

        void Save(DeviceSetData deviceSets);
    }
}
