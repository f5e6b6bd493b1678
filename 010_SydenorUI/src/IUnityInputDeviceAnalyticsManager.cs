/*
 * Declares the asynchronous calls that report an input device change for analytics, each returning
 * a Task to await. One overload takes the Input System's change kind and device description. The
 * other takes every field, the change kind included, as a string.
 */
using System.Threading.Tasks;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Layouts;

namespace Sydenor.UI
{
    public interface IUnityInputDeviceAnalyticsManager
    {
        public Task CreateAndSendInputDeviceChangedAsync(
            string id,
            string name,
            InputDeviceChange changeType,
            InputDeviceDescription descriptor);
        public Task CreateAndSendInputDeviceChangedAsync(
            string deviceId,
            string deviceName,
            string interfaceName,
            string deviceClass,
            string product,
            string manufacturer,
            string serialNumber,
            string version,
            string changeType);
    }
}
