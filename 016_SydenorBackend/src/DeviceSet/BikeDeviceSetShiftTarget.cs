/*
 * Exposes the bike set's shifting controller, connected shift inputs and the user's preferred
 * shift style to shifting consumers. The bike set is looked up from DeviceSetManager on every
 * access, and a disposed set counts as absent, so replacing the set needs no notification. The
 * shift style is cached locally: it is seeded from local settings, falling back to Sequential, and
 * refreshed by LocalSettingsChanged. Dispose must be called to unsubscribe from that event.
 */
using System;
using Sydenor.Backend.Device.RemoteControl;
using Sydenor.Backend.Device.Shifting.VirtualGearing;
using Sydenor.Backend.User;
using Sydenor.Backend.User.Settings;

namespace Sydenor.Backend.DeviceSet
{
    public sealed class BikeDeviceSetShiftTarget : IShiftTargetProvider, IDisposable
    {
        private readonly DeviceSetManager deviceSetManager;
        private readonly IUserSettingsManager userSettingsManager;
        private ShiftStyle storedStyle;

        public BikeDeviceSetShiftTarget(DeviceSetManager deviceSetManager, IUserSettingsManager userSettingsManager)
        {
            this.deviceSetManager = deviceSetManager ?? throw new ArgumentNullException(nameof(deviceSetManager));
            this.userSettingsManager = userSettingsManager ?? throw new ArgumentNullException(nameof(userSettingsManager));
            storedStyle = userSettingsManager.GetLocalSettings()?.ShiftStyle ?? ShiftStyle.Sequential;
            this.userSettingsManager.LocalSettingsChanged += OnLocalSettingsChanged;
        }

        public IShiftingController Controller => ShiftingAdapter?.Controller;

        private IShiftingAdapter ShiftingAdapter => BikeDeviceSet?.ShiftingAdapter;

        /// <summary>
        /// Only inputs of a connected remote are reported.
        /// </summary>
        public RemoteControlInputSet SupportedShiftInputs => BikeDeviceSet?.ConnectedShiftInputs ?? RemoteControlInputSet.Empty;

        public bool ControlAvailable => ShiftingAdapter?.ShiftingControlAvailable ?? false;

        public ShiftStyle PreferredStyle
        {
            get => storedStyle;
            // The setter saves only when the settings hold a different style. It then reads the
            // style back, so the cached value reflects what was stored, and keeps the old value if
            // settings are null. Finally it republishes adapter state so consumers see the new
            // style.
            set
            {
                if (storedStyle == value)
                {
                    return;
                }

                userSettingsManager.SaveLocalSettingsIf(local =>
                {
                    if (local.ShiftStyle == value)
                    {
                        return false;
                    }
                    local.ShiftStyle = value;
                    return true;
                });
                storedStyle = userSettingsManager.GetLocalSettings()?.ShiftStyle ?? storedStyle;
                deviceSetManager.BikeDeviceSet?.ShiftingAdapter?.PublishState();
            }
        }

        private BikeDeviceSet BikeDeviceSet
        {
            get
            {
                var bikeDeviceSet = deviceSetManager.BikeDeviceSet;
                return bikeDeviceSet is { IsDisposed: false } ? bikeDeviceSet : null;
            }
        }

        public void Dispose()
        {
            userSettingsManager.LocalSettingsChanged -= OnLocalSettingsChanged;
        }

        private void OnLocalSettingsChanged(object sender, UserSettingsLocalChangedEventArgs e)
        {
            storedStyle = e.NewSettings.ShiftStyle;
        }
    }
}
