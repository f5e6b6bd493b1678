namespace Sydenor.Backend.Device.Ble.HwInterface
{
    /// <summary>
    /// Crossplatform structure used whem we need to keep information about 
    /// peripheral over platforms and in all states of its lifecycle
    /// </summary>
    public abstract class BlePeripheralInfo
    {
        /// <summary>
        /// Identity is the address alone; the name can change and does not affect equality or hash.
        /// </summary>
        protected BlePeripheralInfo(string address, string name)
        {
            Address = address;
            Name = name;
        }

        public string Name { get; protected set; }
        public string Address { get; }

        public bool MatchAddress(string address)
        {
            // A null argument never matches.
            return address?.Equals(Address) == true;
        }

        public override bool Equals(object other)
        {
            if (other == null || GetType() != other.GetType())
            {
                return false;
            }

            return Address.Equals(((BlePeripheralInfo) other).Address);
        }

        public override int GetHashCode()
        {
            return Address.GetHashCode();
        }

        public override string ToString()
        {
            return $"{GetType().Name}: " + (string.IsNullOrEmpty(Name) ? "" : $"{Name} ") + $"[{Address}]";
        }
    }
}
