using Google.Protobuf;
using PeldaRia.Maths;
using System;
using System.Linq;
using Sydenor.Backend.Device.Ble.Zwift.Zp;

namespace Sydenor.Backend.Device.Ble.Zwift
{
	/// <summary>
	/// Base for one configuration command: subclasses fill exactly one of the three pages, which
	/// decides both the wire form and what the echo is checked against.
	/// </summary>
	public abstract class BaseZwiftConfigParams : BaseParams
	{
		private readonly IMsgIdGenerator msgIdGenerator;

		protected BaseZwiftConfigParams(ZwiftProtocolVersion version, IMsgIdGenerator msgIdGenerator, ResponseOptions responseOption = ResponseOptions.Full)
		{
			Version = version;
			ResponseOption = responseOption;
			this.msgIdGenerator = msgIdGenerator ?? throw new ArgumentNullException(nameof(msgIdGenerator));
		}

		/// <summary>
		/// Requested server response level.
		/// </summary>
		public ResponseOptions ResponseOption { get; }

		public ZwiftProtocolVersion Version { get; }

		public abstract bool NeedsUpdate(TrainerData data);

		public abstract bool MatchParams(BaseZwiftConfigParams other);

		/// <summary>
		/// Scales a physical value (clamped to <paramref name="min"/>..<paramref name="max"/>) into an
		/// unsigned wire integer, truncating the fraction.
		/// </summary>
		protected static uint ToScaledUInt(double value, double min, double max, double scale)
		{
			// Example: 1.2345 with scale 10000 gives 12345; values outside min..max are clamped
			// first, so the cast cannot go negative or overflow for sane bounds.
			return (uint)(Math.Clamp(value, min, max) * scale);
		}

		/// <summary>
		/// Scales a physical value (clamped to <paramref name="min"/>..<paramref name="max"/>) into a
		/// signed wire integer, truncating the fraction.
		/// </summary>
		protected static int ToScaledInt(double value, double min, double max, double scale)
		{
			return (int)(Math.Clamp(value, min, max) * scale);
		}

		protected TrainerConfigSet TrainerConfig { get; set; }
		protected TrainerSimulationParam SimParam { get; set; }
		protected TrainerGearIndexConfigPage TrainerGearIndexConfig { get; set; }

		/// <summary>The message that was serialized and sent (whichever representation was chosen).</summary>
		public IMessage SentPage => (IMessage)SimParam ?? (IMessage)TrainerGearIndexConfig ?? TrainerConfig;

		public byte MsgId { get; private set; }

		protected override byte[] GenerateBytes()
		{
			// Each serialization draws a new id, so calling this again renumbers the command and
			// the pending entry must be registered after it.
			MsgId = msgIdGenerator.Next();
			// Generic-set pages are wrapped in a Set carrying options and id; the older
			// TrainerConfig page is sent bare, without the id.
			if (SimParam != null)
			{
				return new Set
				{
					Options = (uint)ResponseOption,
					MsgId = MsgId,
					TrainerSimParam = SimParam,
				}.ToByteArray();
			}
			if (TrainerGearIndexConfig != null)
			{
				return new Set
				{
					Options = (uint)ResponseOption,
					MsgId = MsgId,
					TrainerGearIndexConfig = TrainerGearIndexConfig,
				}.ToByteArray();
			}
			return TrainerConfig?.ToByteArray();
		}

		public override int GetHashCode()
		{
			// Hash over the serialized bytes, so two commands with equal content and equal id hash
			// alike.
			return ByteData switch
			{
				null => 0,
				var bytes =>
					bytes.Aggregate(new HashCode(), (h, b) =>
					{
						h.Add(b);
						return h;
					}).ToHashCode(),
			};
		}

		/// <summary>
		/// Whether the server's verification echo for this request matches the configuration that was
		/// sent.
		/// </summary>
		public bool MatchesEcho(SetResponse.Types.Response echoed)
		{
			if (SimParam is TrainerSimulationParam simParam)
			{
				return MatchesSentFields(simParam, echoed?.TrainerSimParam);
			}
			if (TrainerGearIndexConfig is TrainerGearIndexConfigPage gearIndexConfig)
			{
				return MatchesSentFields(gearIndexConfig, echoed?.TrainerGearIndexConfig);
			}
			// Older TrainerConfig commands have no echo to compare and always pass.
			return true;
		}

		private static bool MatchesSentFields(TrainerSimulationParam sent, TrainerSimulationParam echoed)
		{
			// A missing sub-message in the echo counts as a mismatch when this page was sent.
			if (echoed == null)
			{
				return false;
			}
			return FieldMatches(sent.HasErgPower, sent.ErgPower, echoed.HasErgPower, echoed.ErgPower)
				&& FieldMatches(sent.HasSimulatedWind, sent.SimulatedWind, echoed.HasSimulatedWind, echoed.SimulatedWind)
				&& FieldMatches(sent.HasSimulatedGrade, sent.SimulatedGrade, echoed.HasSimulatedGrade, echoed.SimulatedGrade)
				&& FieldMatches(sent.HasSimulatedCRR, sent.SimulatedCRR, echoed.HasSimulatedCRR, echoed.SimulatedCRR)
				&& FieldMatches(sent.HasSimulatedCW, sent.SimulatedCW, echoed.HasSimulatedCW, echoed.SimulatedCW)
				&& FieldMatches(sent.HasSimulatedRiderMass, sent.SimulatedRiderMass, echoed.HasSimulatedRiderMass, echoed.SimulatedRiderMass)
				&& FieldMatches(sent.HasSimulatedBikeMass, sent.SimulatedBikeMass, echoed.HasSimulatedBikeMass, echoed.SimulatedBikeMass)
				&& FieldMatches(sent.HasSimulatedVirtualGearRatio, sent.SimulatedVirtualGearRatio, echoed.HasSimulatedVirtualGearRatio, echoed.SimulatedVirtualGearRatio);
		}

		private static bool MatchesSentFields(TrainerGearIndexConfigPage sent, TrainerGearIndexConfigPage echoed)
		{
			if (echoed == null)
			{
				return false;
			}
			return FieldMatches(sent.HasRearGearIdx, sent.RearGearIdx, echoed.HasRearGearIdx, echoed.RearGearIdx)
				&& FieldMatches(sent.HasFrontGearIdx, sent.FrontGearIdx, echoed.HasFrontGearIdx, echoed.FrontGearIdx);
		}

		// Presence-conditional match: a field that was not sent is ignored.
		private static bool FieldMatches<T>(bool sentHas, T sentValue, bool echoedHas, T echoedValue)
			where T : struct, IEquatable<T>
		{
			// A sent field must be present in the echo with an equal value; extra echoed fields
			// are never checked.
			return !sentHas || (echoedHas && sentValue.Equals(echoedValue));
		}

		/// <summary>
		/// The configuration page the trainer confirms this command on, for selecting the response parser.
		/// </summary>
		public virtual DO ConfirmationPage => DO.PageTrainerConfig;
	}
}
