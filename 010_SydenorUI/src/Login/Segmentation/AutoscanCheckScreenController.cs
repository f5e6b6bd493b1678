/*
 * Checks the BLE and ANT adapter states every frame and tells the screen whenever the combined
 * "any adapter on" result changes. It also handles the screen's two actions: each closes the
 * screen and then pushes either the automatic connection screen or the paired-devices screen.
 */
using Caliburn.Micro;
using Sydenor.Backend.Device;
using Sydenor.Backend.DeviceSet;
using Sydenor.UI.Common;
using PeldaRia.UI;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.Common.Screens;
using Sydenor.UI.Device;
using System.Linq;
namespace Sydenor.UI.Login.Segmentation
{
    public class AutoscanCheckScreenController : AppScreenController
    {
        private readonly ConnectionInterface[] interfaces = new ConnectionInterface[]
        {
            ConnectionInterface.BLE,
            ConnectionInterface.ANT,

        };

        private AutoscanCheckScreenBase screen;

        private DeviceSetManager deviceSetManager;

        /// <summary>
        /// Starts as false, and SetState is called only when the value changes, so the screen gets
        /// its first call once an adapter is seen on.
        /// </summary>
        public bool IsAnyAdapterOn {
            get; private set;
        }

        protected override void Awake()
        {
            base.Awake();
            screen = GetComponent<AutoscanCheckScreenBase>();
            deviceSetManager = IoC.Get<DeviceSetManager>();
        }

        protected override void Start()
        {
            base.Start();
            UpdateState();
        }

        protected void Update()
        {
            // Runs every frame; the early return in UpdateState limits SetState, and the desktop
            // navigation rebuild, to actual changes.
            UpdateState();
        }

        public void StartAutoscan()
        {
            // The current screen is closed before the next one is pushed.
            screen.Close();
            Sydenor.UI.Common.ScreenSystem.Screens.Push(
                global::PeldaRia.UI.UIScreen.CreateScreen<DeviceAutomaticConnectionScreenBase, DeviceAutomaticConnectionScreenDesktop, DeviceAutomaticConnectionScreenMobile, DeviceAutomaticConnectionScreenDesktop>()
            );
        }

        public void StartManualConnection()
        {
            screen.Close();
            Sydenor.UI.Common.ScreenSystem.Screens.Push(PairedDevicesScreenFactory.CreateScreen());
        }

        private void UpdateState()
        {
            // True when at least one listed interface reports DeviceAdapterState.On.
            var isAnyAdapterOn = interfaces.Any(i => deviceSetManager.DeviceAdapter.GetState(i) == DeviceAdapterState.On);
            if (IsAnyAdapterOn == isAnyAdapterOn) 
                return;

            IsAnyAdapterOn = isAnyAdapterOn;
            screen.SetState(IsAnyAdapterOn);
        }
    }
}
