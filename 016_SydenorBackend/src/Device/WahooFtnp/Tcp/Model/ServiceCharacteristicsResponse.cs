/*
 * Holds a service id together with its characteristics, each tagged with its read/write/notify
 * type.
 */
using System;
using System.Linq;

namespace Sydenor.Backend.Device.WahooFtnp.Tcp.Model
{
	public class ServiceCharacteristicsResponse
	{
		public Guid ServiceId { get; }
		public CharacteristicInfo[] Characteristics { get; }
		public ServiceCharacteristicsResponse(Guid serviceId, CharacteristicInfo[] characteristics)
		{
			ServiceId = serviceId;
			Characteristics = characteristics;
		}

		public override string ToString()
		{
			// CharacteristicInfo does not override ToString, so each item in this string shows its
			// type name, not its id.
			return $"{nameof(ServiceId)}: {ServiceId}, {nameof(Characteristics)}: {string.Join(",", Characteristics.Select(i => i.ToString()))}";
		}
	}

	public class CharacteristicInfo
	{
		public Guid Id { get; }
		public CharacteristicType Type { get; }
		public CharacteristicInfo(Guid id, CharacteristicType type)
		{
			Id = id;
			Type = type;
		}
	}
}
