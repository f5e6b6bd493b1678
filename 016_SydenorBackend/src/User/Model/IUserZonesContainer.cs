/*
 * Three layers describe training zones. The container holds zone sets looked up by ZoneType, and
 * HasZone lets callers check before GetZone. Each set holds items carrying both percent and
 * absolute bounds. GetZone on a value maps a double reading to an int zone.
 */
using System.Collections.Generic;

namespace Sydenor.Backend.User.Model
{
    public interface IUserZonesContainer
    {
        IUserZoneItemsContainer[] Zones { get; }
        
        IUserZoneItemsContainer GetZone(ZoneType type);

        bool HasZone(ZoneType type);
    }

    public interface IUserZoneItemsContainer
    {
        ZoneType Type { get; }
        
        IUserZoneItem[] Items { get; }
        
        int Count { get; }

        List<int> GetZoneItemsValue();

        int GetZone(double value);
    }

    public interface IUserZoneItem
    {
        string Name { get; }

        string Description { get; }

        string Color { get; }

        double PercentMin { get; }

        double PercentMax { get; }

        double AbsMin { get; }

        double AbsMax { get; }
    }
}
