/*
 * Checks every ten seconds whether the BLE and ANT adapters are on, and shows one error toast
 * naming which one is off, or hides it when both are fine. ANT is only reported when some known
 * device uses the ANT interface, while BLE is reported whenever its adapter is not On, including
 * when no BLE adapter exists. Toasts are identified by their message key, so a repeat check leaves
 * a shown toast in place, and disabling or destroying the component removes any of the three.
 */
using System.Linq;
using System.Timers;
using Caliburn.Micro;
using Sydenor.Backend.Device;
using Sydenor.Backend.Device.Ant;
using Sydenor.Backend.Device.Ble;
using Sydenor.Backend.Translation;
using Sydenor.UI.Common.Styles;
using Sydenor.UI.UIToolkit.Toasts;
using PeldaRia.Utils;
using PeldaRia.Utils.Clocks;
using UnityEngine;
using TimeSpan = System.TimeSpan;

namespace Sydenor.UI.Device
{
    public class DeviceAdapterStatusController : MonoBehaviour
    {
        private AntDeviceAdapter antDeviceAdapter;
        private BleDeviceAdapter bleDeviceAdapter;
        private MainDeviceAdapter deviceAdapter;

        /// <summary>
        /// Time of the last check, compared through Clock.SecondsSince to limit the checks to one
        /// per 10 seconds.
        /// </summary>
        private TimeSpan updateTimestamp;
        private void Awake()
        {
            deviceAdapter = IoC.Get<MainDeviceAdapter>();
            // Takes the first adapter of each type; the field is null when MainDeviceAdapter has
            // none of that type.
            antDeviceAdapter = deviceAdapter.GetAdapters(adapter => adapter is AntDeviceAdapter).FirstOrDefault() as AntDeviceAdapter;
            bleDeviceAdapter = deviceAdapter.GetAdapters(adapter => adapter is BleDeviceAdapter).FirstOrDefault() as BleDeviceAdapter;
        }

        private void Update()
        {
            if (Clock.SecondsSince(updateTimestamp) < 10)
            {
                return;
            }

            updateTimestamp = Clock.Now;
            
            // A missing adapter makes the null-conditional yield null, which is not On, so it
            // counts as not working.
            var bleDoesNotWork = bleDeviceAdapter?.State != DeviceAdapterState.On;
            // The device check keeps an ANT problem silent unless at least one device actually
            // connects over ANT.
            var antDoesNotWork = antDeviceAdapter?.State != DeviceAdapterState.On && deviceAdapter.GetDevices().Any(d => d.DeviceInfo.Interface == ConnectionInterface.ANT);

            // The combined case is tested first so a single toast covers both adapters.
            if (antDoesNotWork && bleDoesNotWork)
            {
                ShowBothFailure();
            }
            else if (antDoesNotWork)
            {
                ShowAntFailure();
            }
            else if (bleDoesNotWork)
            {
                ShowBleFailure();
            }
            else
            {
                HideMessage();
            }
        }

        private void OnDisable()
        {
            HideMessage();
        }

        private void OnDestroy()
        {
            HideMessage();
        }

        private void ShowBothFailure()
        {
            ShowMessage("adapterAntBleTurnedOffError");
        }

        private void ShowBleFailure()
        {
            ShowMessage("adapterBleTurnedOffError");
        }

        private void ShowAntFailure()
        {
            ShowMessage("adapterAntTurnedOffError");
        }

        private void ShowMessage(string messageKey)
        {
            // Leaving an already shown toast alone avoids rebuilding it on every ten-second check.
            if (Toast.IsShown(messageKey))
            {
                return;
            }
            
            // Clears the other two keys first, so at most one adapter toast is visible.
            HideMessage();
            
            // The Id is the message key, which is how IsShown and Hide find this toast later.
            var toast = new Toast(I18n.Settings.Get(messageKey), ToastStyle.Error)
            {
                Id = messageKey
            };
            
            toast.Show(TimeSpan.Zero, true);
        }

        private void HideMessage()
        {
            // Hides all three keys regardless of which one is shown.
            Toast.Hide("adapterAntBleTurnedOffError");
            Toast.Hide("adapterBleTurnedOffError");
            Toast.Hide("adapterAntTurnedOffError");
        }
    }
}
