/*
 * Keeps pending one-shot callbacks for BLE operations, grouped first by the source they concern
 * and then by delegate type. A source is a peripheral, service or characteristic reduced to a
 * BleSourceIdentifier. Callers register with Add, test or peek with CallbackExists and
 * GetCallbacks, and complete an operation with RemoveAndInvoke, which takes out every callback of
 * one type for one source and runs them. Clear drops everything tied to a peripheral address and
 * ClearAll empties the store. The collection holds no lock of its own.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sydenor.Backend.Device.Ble.HwInterface;

namespace Sydenor.Backend.Device.Ble
{
    public class BleCallbackCollection
    {
        /// <summary>
        /// The outer key is the source identifier, the inner key is the runtime delegate type, and
        /// the value lists the callbacks in registration order. A type key is created only together
        /// with its first callback and is removed as a whole, so an inner list present here is
        /// never empty.
        /// </summary>
        private readonly Dictionary<BleSourceIdentifier, Dictionary<Type, List<Delegate>>> callbacks =
            new Dictionary<BleSourceIdentifier, Dictionary<Type, List<Delegate>>>();

        public void Add(BlePeripheralInfo peripheral, PeripheralConnectedCallback callback)
        {
            // The public overloads fix which delegate types can be stored against which kind of
            // source; for example, characteristics take only read, wrote or notification-enabled
            // callbacks.
            Add(BleSourceIdentifier.FromPeripheral(peripheral), callback);
        }

        public void Add(BlePeripheralInfo peripheral, PeripheralDisconnectedCallback callback)
        {
            Add(BleSourceIdentifier.FromPeripheral(peripheral), callback);
        }

        public void Add(BlePeripheralInfo peripheral, ServicesDiscoveredCallback callback)
        {
            Add(BleSourceIdentifier.FromPeripheral(peripheral), callback);
        }

        public void Add(BleServiceInfo service, CharacteristicsDiscoveredCallback callback)
        {
            Add(BleSourceIdentifier.FromService(service), callback);
        }

        public void Add(BleCharacteristicInfo characteristic, CharacteristicReadCallback callback)
        {
            Add(BleSourceIdentifier.FromCharacteristic(characteristic), callback);
        }

        public void Add(BleCharacteristicInfo characteristic, CharacteristicWroteCallback callback)
        {
            Add(BleSourceIdentifier.FromCharacteristic(characteristic), callback);
        }

        public void Add(BleCharacteristicInfo characteristic, CharacteristicNotificationEnabledCallback callback)
        {
            Add(BleSourceIdentifier.FromCharacteristic(characteristic), callback);
        }

        /// <summary>
        /// Returns true when at least one callback of exactly TCallback is pending for the source.
        /// Because inner lists are never empty, checking for the type key is enough.
        /// </summary>
        public bool CallbackExists<TCallback>(BlePeripheralInfo peripheral)
        {
            return CallbackExists<TCallback>(BleSourceIdentifier.FromPeripheral(peripheral));
        }

        public bool CallbackExists<TCallback>(BleServiceInfo service)
        {
            return CallbackExists<TCallback>(BleSourceIdentifier.FromService(service));
        }

        public bool CallbackExists<TCallback>(BleCharacteristicInfo characteristic)
        {
            return CallbackExists<TCallback>(BleSourceIdentifier.FromCharacteristic(characteristic));
        }

        /// <summary>
        /// Returns a copy of the pending callbacks, or null rather than an empty list when none
        /// exist; the callbacks stay registered.
        /// </summary>
        public IReadOnlyList<TCallback> GetCallbacks<TCallback>(BlePeripheralInfo peripheral)
        {
            return GetCallbacks<TCallback>(BleSourceIdentifier.FromPeripheral(peripheral));
        }

        /// <summary>
        /// Returns how many callbacks were invoked, or 0 when none were pending.
        /// </summary>
        public int RemoveAndInvoke<TCallback>(BlePeripheralInfo peripheral, Action<TCallback> callbackInvoke)
            where TCallback : Delegate
        {
            return RemoveAndInvoke(BleSourceIdentifier.FromPeripheral(peripheral), callbackInvoke);
        }

        public int RemoveAndInvoke<TCallback>(BleServiceInfo service, Action<TCallback> callbackInvoke)
            where TCallback : Delegate
        {
            return RemoveAndInvoke(BleSourceIdentifier.FromService(service), callbackInvoke);
        }

        public int RemoveAndInvoke<TCallback>(BleCharacteristicInfo characteristic, Action<TCallback> callbackInvoke)
            where TCallback : Delegate
        {
            return RemoveAndInvoke(BleSourceIdentifier.FromCharacteristic(characteristic), callbackInvoke);
        }

        public void Clear(BlePeripheralInfo peripheral)
        {
            // Every entry whose identifier Address equals this peripheral's address is removed,
            // whatever kind of source it came from. The keys are copied to a list first because
            // removing entries while enumerating Keys would throw.
            var peripheralIdList =
                callbacks.Keys.Where(k => k.Address.Equals(peripheral.Address))
                    .ToList();

            foreach (var id in peripheralIdList)
            {
                callbacks.Remove(id);
            }
        }

        public void ClearAll()
        {
            callbacks.Clear();
        }

        private void Add(BleSourceIdentifier source, Delegate callback)
        {
            // The runtime delegate type is the inner key. It lines up with typeof(TCallback) in
            // the lookups when the callback was created as that delegate type.
            var type = callback.GetType();

            if (!callbacks.ContainsKey(source))
            {
                callbacks.Add(source, new Dictionary<Type, List<Delegate>>());
            }

            if (!callbacks[source].ContainsKey(type))
            {
                callbacks[source].Add(type, new List<Delegate>());
            }

            // Adding the same delegate again for the same source does nothing, so it is invoked
            // only once.
            if (!CallbackExists(source, callback))
            {
                callbacks[source][type].Add(callback);
            }
        }

        private bool CallbackExists<TCallback>(BleSourceIdentifier source)
        {
            var type = typeof(TCallback);

            return callbacks.ContainsKey(source) && callbacks[source].ContainsKey(type);
        }

        private bool CallbackExists(BleSourceIdentifier source, Delegate callback)
        {
            var dType = callback.GetType();

            // Delegate equality compares target and method, so two separately written lambdas do
            // not count as duplicates even if their bodies match.
            return callbacks.ContainsKey(source) && callbacks[source].ContainsKey(dType) &&
                   callbacks[source][dType].Any(c => c.Equals(callback) && c.GetType() == dType);
        }

        private int RemoveAndInvoke<TCallback>(BleSourceIdentifier source, Action<TCallback> callbackInvoke)
            where TCallback : Delegate
        {
            var type = typeof(TCallback);
            var returnedCallbacks = GetCallbacks<TCallback>(source);

            if (returnedCallbacks != null)
            {
                // The entry is removed before any callback runs, so a callback that registers a
                // new one of the same type for this source leaves it pending. If a callback
                // throws, the ones after it are not invoked and are already unregistered.
                callbacks[source].Remove(type);

                if (callbacks[source].Count == 0)
                {
                    callbacks.Remove(source);
                }

                foreach (var returnCallback in returnedCallbacks)
                {
                    callbackInvoke.Invoke(returnCallback);
                }

                return returnedCallbacks.Count;
            }

            return 0;
        }

        private IReadOnlyList<TCallback> GetCallbacks<TCallback>(BleSourceIdentifier source)
        {
            var type = typeof(TCallback);

            if (callbacks.ContainsKey(source) && callbacks[source].ContainsKey(type))
            {
                // Cast and ToList build a fresh list, so the caller can iterate it while the store
                // changes.
                return callbacks[source][type].Cast<TCallback>().ToList();
            }

            return null;
        }
    }
}
