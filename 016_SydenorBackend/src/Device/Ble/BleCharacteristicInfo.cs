/*
 * Abstract, platform-neutral handle for a GATT characteristic that stores its UUID, owning service
 * and property flags, and reaches its peripheral through the service. It defines value identity so
 * instances can serve as dictionary keys.
 */
using System;
using Sydenor.Backend.Device.Ble.Extension;

namespace Sydenor.Backend.Device.Ble.HwInterface
{
    public abstract class BleCharacteristicInfo
    {
        protected BleCharacteristicInfo(Guid id, BleServiceInfo service, BleCharacteristicProperties properties)
        {
            Id = id;
            Service = service;
            Properties = properties;
        }

        public BlePeripheralInfo Peripheral => Service.Peripheral;
        public BleServiceInfo Service { get; }
        public Guid Id { get; }
        public BleCharacteristicProperties Properties { get; }

        public bool MatchGuid(Guid guid)
        {
            return Id.Equals(guid);
        }

        public bool MatchAddress(string address)
        {
            return Peripheral.MatchAddress(address);
        }

        public override bool Equals(object obj)
        {
            // Equality requires the same concrete subclass, the same characteristic Id and an
            // equal owning service; service equality in turn compares service Id and peripheral.
            if (obj == null || GetType() != obj.GetType())
            {
                return false;
            }

            var other = (BleCharacteristicInfo) obj;

            if (!Id.Equals(other.Id))
            {
                return false;
            }

            return Service.Equals(other.Service);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                var hash = 17;
                hash = hash * 23 + Id.GetHashCode();
                // The hash uses Peripheral rather than Service. This stays consistent with Equals
                // because equal services always have equal peripherals.
                hash = hash * 23 + Peripheral.GetHashCode();
                return hash;
            }
        }

        public override string ToString()
        {
            return Id.ToLogString();
        }
    }
}
