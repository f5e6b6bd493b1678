/*
 * Models training zones by zone type. Each item carries a percent range and an absolute range. A
 * per-type container holds the items, and its GetZone treats them as sorted by ascending AbsMax
 * when it maps a value to a zone index. The top-level container is a registry that allows at most
 * one item container per ZoneType.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Sydenor.Backend.User.Model
{
    public class BffUserZoneItem : IUserZoneItem
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public string Color { get; set; }

        public double PercentMin { get; set; }
        public double PercentMax { get; set; }

        public double AbsMin { get; set; }
        public double AbsMax { get; set; }
    }

    public class BffUserZoneItemsContainer : IUserZoneItemsContainer
    {
        public ZoneType Type { get; set; }
        public IUserZoneItem[] Items { get; set; } = Array.Empty<IUserZoneItem>();
        /// <summary>
        /// Reports 0 when Items is null.
        /// </summary>
        public int Count => Items?.Length ?? 0;

        public List<int> GetZoneItemsValue()
        {
            // Rounds each upper bound to a whole number and caps it at int.MaxValue before the
            // cast; for example, AbsMax 199.6 becomes 200.
            return Items.Select(i => (int)Math.Min(Math.Round(i.AbsMax, 0), int.MaxValue)).ToList();
        }

        public int GetZone(double value)
        {
            // Returns the first zone whose upper bound is above the value, so bounds are
            // exclusive. With bounds 100, 200 and 300, a value of 150 gives 1 and a value of
            // exactly 200 gives 2.
            for (int i = 0; i < Items.Length; i++)
            {
                if (value < Items[i].AbsMax)
                {
                    return i;
                }
            }

            // Values at or above every bound land in the last zone; with no items the result is
            // -1.
            return Items.Length - 1;
        }
    }

    public class BffUserZonesContainer : IUserZonesContainer
    {
        private readonly Dictionary<ZoneType, IUserZoneItemsContainer> zones = new Dictionary<ZoneType, IUserZoneItemsContainer>();

        public IUserZoneItemsContainer[] Zones => zones.Values.ToArray();

        public IUserZoneItemsContainer GetZone(ZoneType type)
        {
            return zones.GetValueOrDefault(type);
        }

        public bool HasZone(ZoneType type)
        {
            // A type that is registered but whose container has no items counts as absent.
            return zones.ContainsKey(type) && zones[type].Count > 0;
        }

        public void AddZone(IUserZoneItemsContainer zone)
        {
            if (zone == null)
            {
                throw new ArgumentNullException(nameof(zone));
            }

            // TryAdd keeps one container per ZoneType, so a second add for the same type throws
            // rather than replacing the first.
            if (!zones.TryAdd(zone.Type, zone))
            {
                throw new ArgumentException($"Zone of type {zone.Type} already exists");
            }
        }
    }
}
