/*
 * Reports Unity Input System device changes to analytics. The first overload unpacks an
 * InputDeviceDescription and converts the change enum to its name. The second fills a
 * UnityInputDeviceContextDataCollector with all nine values, registers it, and sends the
 * unity_input_device_changed event, to which that context applies itself.
 */
namespace Sydenor.UI
{
   using System;
   using System.Threading.Tasks;
   using JetBrains.Annotations;
   using NLog;
   using global::PeldaRia.Analytics;
   using global::PeldaRia.Logging;
   using UnityEngine;
   using UnityEngine.InputSystem;
   using UnityEngine.InputSystem.Layouts;

   [UsedImplicitly]
   public class UnityInputDeviceAnalyticsManager : IUnityInputDeviceAnalyticsManager
   {
      private static ILogger Log { get; } = SydenorLogger.GetLogger();

      private readonly IAnalyticEventManager analyticEventManager;

      public UnityInputDeviceAnalyticsManager(IAnalyticEventManager analyticEventManager)
      {
         this.analyticEventManager = analyticEventManager;
      }

      public Task CreateAndSendInputDeviceChangedAsync(string id, string name, InputDeviceChange changeType, InputDeviceDescription description)
      {
         // changeType.ToString() sends the enum member's name, for example Added, rather than its
         // numeric value.
         return this.CreateAndSendInputDeviceChangedAsync(id, name, description.interfaceName, description.deviceClass, description.product,
                                                          description.manufacturer, description.serial, description.version, changeType.ToString());
      }

      public async Task CreateAndSendInputDeviceChangedAsync(string deviceId, string deviceName, string interfaceName, string deviceClass, string product,
                                                             string manufacturer, string serialNumber, string version, string changeType)
      {
         try
         {
            // The context must be registered before the event is sent, because the collector's
            // Init ties it to this event name.
            this.analyticEventManager.CreateContextDataCollector<UnityInputDeviceContextDataCollector>()
               .WithDeviceId(deviceId)
               .WithDeviceName(deviceName)
               .WithDeviceInterface(interfaceName)
               .WithDeviceClass(deviceClass)
               .WithDeviceProduct(product)
               .WithDeviceManufacturer(manufacturer)
               .WithDeviceSerialNumber(serialNumber)
               .WithDeviceVersion(version)
               .WithChangeType(changeType)
               .Register();

            await this.analyticEventManager.CreateEventDataCollector("unity_input_device_changed").SendAsync();
         }
         catch (Exception exception)
         {
            // Any failure while building or sending the event is only logged, so the returned task
            // still completes normally and callers cannot observe the failure.
            Log.Warn(exception, "Sending analytic event: {EventName} was failed", "unity_input_device_changed");
         }
      }
   }
}
