/*
 * A notification from a characteristic: the characteristic id plus its raw payload bytes.
 */
using System;

namespace Sydenor.Backend.Device.WahooFtnp.Tcp.Model
{
	public class WftnpCharacteristicNotification
	{
		public WftnpCharacteristicNotification(Guid characteristicId, byte[] data)
		{
			CharacteristicId = characteristicId;
			Data = data;
		}

		public Guid CharacteristicId { get; }
		public byte[] Data { get; }
	}
}
