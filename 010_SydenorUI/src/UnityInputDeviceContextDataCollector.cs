/*
 * Builds the analytics context that describes one input device. Init stamps version 2-0-0 and ties
 * the context to the unity_input_device_changed event. Each With method then stores its argument
 * under a fixed snake_case key and returns this, so calls can be chained as
 * UnityInputDeviceAnalyticsManager does.
 */
namespace Sydenor.UI
{
   using global::PeldaRia.Analytics;
   using global::PeldaRia.Analytics.Common;
   using global::PeldaRia.Analytics.Model;

   public class UnityInputDeviceContextDataCollector : BaseGenericAnalyticsContextDataCollector
   {
      public static readonly string InputDeviceContextVersion200 = "2-0-0";
      public override string ContextName => "unity_input_device_context";

      public override void Init(IAnalyticContextDataCollector contextDataCollector)
      {
         base.Init(contextDataCollector);

         // Version and target event are set once per collector here, before any With call adds
         // device parameters.
         DataCollector.WithVersion(InputDeviceContextVersion200);
         DataCollector.WithApplyFor("unity_input_device_changed");
      }

      /// <summary>
      /// The analytics manager calls all nine setters on every send, so each event carries every
      /// key, passing each argument through unchanged.
      /// </summary>
      public UnityInputDeviceContextDataCollector WithDeviceId(string id)
      {
         DataCollector.WithParameterValue("device_id", id);
         return this;
      }

      public UnityInputDeviceContextDataCollector WithDeviceName(string name)
      {
         DataCollector.WithParameterValue("device_name", name);
         return this;
      }

      public UnityInputDeviceContextDataCollector WithDeviceInterface(string interfaceName)
      {
         DataCollector.WithParameterValue("device_interface", interfaceName);
         return this;
      }

      public UnityInputDeviceContextDataCollector WithDeviceClass(string deviceClass)
      {
         DataCollector.WithParameterValue("device_class", deviceClass);
         return this;
      }

      public UnityInputDeviceContextDataCollector WithChangeType(string changeType)
      {
         DataCollector.WithParameterValue("device_change_type", changeType);
         return this;
      }

      public UnityInputDeviceContextDataCollector WithDeviceProduct(string product)
      {
         DataCollector.WithParameterValue("device_product", product);
         return this;
      }

      public UnityInputDeviceContextDataCollector WithDeviceManufacturer(string manufacturer)
      {
         DataCollector.WithParameterValue("device_manufacturer", manufacturer);
         return this;
      }

      public UnityInputDeviceContextDataCollector WithDeviceSerialNumber(string serialNumber)
      {
         DataCollector.WithParameterValue("device_serial_number", serialNumber);
         return this;
      }

      public UnityInputDeviceContextDataCollector WithDeviceVersion(string version)
      {
         DataCollector.WithParameterValue("device_version", version);
         return this;
      }
   }
}
