using Google.Protobuf;
using PeldaRia.Utils.Clocks;
using System;
using System.Collections.Generic;
using System.Linq;
using Sydenor.Backend.Device.Ble.Zwift.Zp;

namespace Sydenor.Backend.Device.Ble.Zwift
{
	/// <summary>
	/// Tracks sent commands by message id; an id reused after wraparound replaces the older entry.
	/// </summary>
	internal sealed class SetContainer
	{
		/// <summary>
		/// Ceiling on how long an unanswered command counts as pending.
		/// </summary>
		public static readonly TimeSpan PendingTimeout = TimeSpan.FromSeconds(5);

		private readonly IClock clock;
		private readonly Dictionary<byte, (BaseZwiftConfigParams Params, TimeSpan Sent)> pending = new Dictionary<byte, (BaseZwiftConfigParams Params, TimeSpan Sent)>();

		public SetContainer(IClock clock = null)
		{
			this.clock = clock ?? Clock.ClockInstance;
		}

		public bool HasPending(BaseZwiftConfigParams candidate)
		{
			// Entries older than the timeout are ignored here but stay in the map until taken or
			// cleared.
			return pending.Values.Any(p => clock.Now - p.Sent < PendingTimeout && p.Params.MatchParams(candidate));
		}

		public void Register(BaseZwiftConfigParams param)
		{
			pending[param.MsgId] = (param, clock.Now);
		}

		public bool TryTake(byte msgId, out BaseZwiftConfigParams param)
		{
			if (pending.Remove(msgId, out var entry))
			{
				param = entry.Params;
				return true;
			}
			param = null;
			return false;
		}

		public void Clear()
		{
			pending.Clear();
		}

		/// <summary>
		/// Verifies the server's echo against the sent configuration. Present fields are compared
		/// (presence-conditional, see <see cref="BaseZwiftConfigParams.MatchesEcho"/>); any present
		/// mismatch is a distinct outcome from a missing echo.
		/// </summary>
		public SetVerification Verify(BaseZwiftConfigParams sent, SetResponse response)
		{
			if (response.Status != 0)
			{
				return SetVerification.Rejected;
			}
			// Without a full response there is no echo to check, so success status alone verifies.
			if (sent.ResponseOption != ResponseOptions.Full)
			{
				return SetVerification.Verified;
			}
			var echo = response.Response;
			if (echo == null)
			{
				return SetVerification.MissingEcho;
			}
			return sent.MatchesEcho(echo) ? SetVerification.Verified : SetVerification.Mismatched;
		}

		public enum SetVerification
		{
			Rejected,
			MissingEcho,
			Mismatched,
			Verified,
		}
	}
}
