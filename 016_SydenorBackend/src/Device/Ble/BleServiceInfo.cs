/*
 * Abstract, platform-neutral handle for a GATT service, identified by its UUID together with its
 * peripheral. Equality and hashing are built from those two values.
 */
using System;
using Sydenor.Backend.Device.Ble.Extension;

namespace Sydenor.Backend.Device.Ble.HwInterface
{
    public abstract class BleServiceInfo
    {
        protected BleServiceInfo(Guid id, BlePeripheralInfo peripheral)
        {
            Id = id;
            Peripheral = peripheral;
        }

        public BlePeripheralInfo Peripheral { get; }
        public Guid Id { get; }

        public bool MatchGuid(Guid serviceId)
        {
            return Id.Equals(serviceId);
        }

        public bool MatchAddress(string address)
        {
            return Peripheral.MatchAddress(address);
        }

        public override bool Equals(object obj)
        {
            // Equality requires the same concrete subclass, the same service Id and an equal
            // peripheral; for peripherals that means the same runtime type and address.
            if (obj == null || GetType() != obj.GetType())
            {
                return false;
            }

            var other = (BleServiceInfo) obj;

            if (!Id.Equals(other.Id))
            {
                return false;
            }

            return Peripheral.Equals(other.Peripheral);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                var hash = 17;
                // The hash combines the same two fields Equals checks. It uses the 17/23
                // multiply-add pattern inside unchecked, so overflow wraps instead of throwing.
                hash = hash * 23 + Id.GetHashCode();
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
